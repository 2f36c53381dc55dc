/*
 * One colour of the catalogue: its id, the colour and its price (0 for a free colour).
 */
using System;
using UnityEngine;

namespace Fenrivel.Customization {
[Serializable]
public class CustomizationColorInfo {
	[SerializeField]
	private string _id;
	[SerializeField]
	private Color32 _color;
	[SerializeField]
	private int _price;

	public string m_id {
		get { return _id; }
	}
	public Color32 m_color {
		get { return _color; }
	}
	public int m_price {
		get { return _price; }
	}
}
}
