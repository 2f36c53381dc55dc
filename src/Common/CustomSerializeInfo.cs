/*
 * One model's look: its model type, the element id worn on each part and the colour id painted
 * in each mask channel. ToDictionary and FromDictionary give the plain form kept in the profile's
 * data.
 */
using System;
using System.Collections.Generic;

namespace Fenrivel {
public class CustomSerializeInfo {
	public EModelType m_modelType;
	public Dictionary<EPart, string> m_elements = new Dictionary<EPart, string>();
	public Dictionary<EColorMask, string> m_colors = new Dictionary<EColorMask, string>();

	public Dictionary<string, object> ToDictionary() {
		Dictionary<string, object> elements = new Dictionary<string, object>();
		foreach(KeyValuePair<EPart, string> element in m_elements) {
			elements[element.Key.ToString()] = element.Value;
		}
		Dictionary<string, object> colors = new Dictionary<string, object>();
		foreach(KeyValuePair<EColorMask, string> color in m_colors) {
			colors[color.Key.ToString()] = color.Value;
		}
		return new Dictionary<string, object>() {
			{ "modelType", m_modelType.ToString() },
			{ "elements", elements },
			{ "colors", colors },
		};
	}

	public static CustomSerializeInfo FromDictionary(IDictionary<string, object> dict) {
		CustomSerializeInfo info = new CustomSerializeInfo();
		info.m_modelType = (EModelType)Enum.Parse(typeof(EModelType), (string)dict["modelType"]);
		foreach(KeyValuePair<string, object> element in (IDictionary<string, object>)dict["elements"]) {
			info.m_elements[(EPart)Enum.Parse(typeof(EPart), element.Key)] = (string)element.Value;
		}
		foreach(KeyValuePair<string, object> color in (IDictionary<string, object>)dict["colors"]) {
			info.m_colors[(EColorMask)Enum.Parse(typeof(EColorMask), color.Key)] = (string)color.Value;
		}
		return info;
	}
}
}
