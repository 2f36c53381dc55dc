/*
 * Serializable pairing of a model type with its icon texture, set in the Inspector and exposed
 * only through read-only properties.
 */
using UnityEngine;
using System;
using Fenrivel;

namespace Fenrivel.Customization {
[Serializable]
public class IconInfo {
	[SerializeField]
	private EModelType _modelType;
	[SerializeField]
	private Texture2D _icon;
	public EModelType m_modelType {
		get { return _modelType; }
	}
	public Texture2D m_icon {
		get { return _icon; }
	}
}
}
