/*
 * The colour a mask channel has by default.
 */
using System;
using UnityEngine;

namespace Fenrivel.Customization {
[Serializable]
public class DefaultColorInfo {
	/// <summary>
	/// The mask channel this default belongs to.
	/// </summary>
	[SerializeField]
	private EColorMask _colorMask;
	/// <summary>
	/// A whole catalogue entry, so the default carries its own id, colour and price.
	/// </summary>
	[SerializeField]
	private CustomizationColorInfo _customizationColorInfo;

	public EColorMask m_colorMask {
		get { return _colorMask; }
	}
	public CustomizationColorInfo m_customizationColorInfo {
		get { return _customizationColorInfo; }
	}
}
}
