/*
 * One part of a set: its id, set id, part type, price (0 for a free part) and the elements that
 * dress each model type in it. Each element is initialized with this part when first read.
 */
using System;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Fenrivel.Customization {
[Serializable]
public class NewPartInfo {
	[SerializeField]
	private string _id;
	[SerializeField]
	private string _setID;
	[SerializeField]
	private EPart _part;
	[SerializeField]
	private int _price;
	[SerializeField]
	private PartCustomElement[] _partCustomElements;

	[NonSerialized]
	private ReadOnlyCollection<PartCustomElement> _initializedElements;

	public string m_id {
		get { return _id; }
	}
	public string m_setID {
		get { return _setID; }
	}
	public EPart m_part {
		get { return _part; }
	}
	public int m_price {
		get { return _price; }
	}
	public ReadOnlyCollection<PartCustomElement> m_partCustomElements {
		get {
			if(_initializedElements == null) {
				foreach(PartCustomElement element in _partCustomElements) {
					element.Initialize(this);
				}
				_initializedElements = Array.AsReadOnly(_partCustomElements);
			}
			return _initializedElements;
		}
	}
}
}
