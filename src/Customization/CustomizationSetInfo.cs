/*
 * One set of the catalogue: its id and its parts, with the parts' elements grouped by model type
 * and keyed by element id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Fenrivel.Customization {
[Serializable]
public class CustomizationSetInfo {
	[SerializeField]
	private string _setID;
	[SerializeField]
	private NewPartInfo[] _newPartInfoes;

	/// <summary>
	/// Left out of serialization; m_customElementDict fills it on first read and returns the same
	/// instance afterwards.
	/// </summary>
	[NonSerialized]
	private Dictionary<EModelType, Dictionary<string, PartCustomElement>> _customElementDict;

	public string m_SetID {
		get { return _setID; }
	}
	public ReadOnlyCollection<NewPartInfo> m_newPartInfoes {
		// Makes a new read-only view of the array on each call.
		get { return Array.AsReadOnly(_newPartInfoes); }
	}
	public Dictionary<EModelType, Dictionary<string, PartCustomElement>> m_customElementDict {
		get {
			if(_customElementDict == null) {
				_customElementDict = new Dictionary<EModelType, Dictionary<string, PartCustomElement>>();
				foreach(NewPartInfo newPartInfo in _newPartInfoes) {
					// Reading m_partCustomElements also initializes each element with its part the
					// first time.
					foreach(PartCustomElement element in newPartInfo.m_partCustomElements) {
						if(_customElementDict.ContainsKey(element.m_modelType) == false) {
							_customElementDict.Add(element.m_modelType, new Dictionary<string, PartCustomElement>());
						}
						// Add throws if two elements of one model type share an id anywhere in the
						// set, e.g. two parts that both give id "a" to the same model type.
						_customElementDict[element.m_modelType].Add(element.m_id, element);
					}
				}
			}
			return _customElementDict;
		}
	}
}
}
