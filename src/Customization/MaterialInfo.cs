/*
 * ScriptableObject that describes one customisable material: its base and mask textures, mask
 * colour bits, icon, price tiers and currency.
 */
using UnityEngine;
using Fenrivel;
using Fenrivel.IGP.VirtualEconomic;

namespace Fenrivel.Customization {
public class MaterialInfo : ScriptableObject {
	public string m_matName;
	[HideInInspector]
	public Texture2D	m_BaseTextures;
	[HideInInspector]
	public Texture2D	m_MaskTextures;
	[HideInInspector]
	public byte	m_MaskColor;
	
	[HideInInspector]
	public Texture2D	m_icon;
	[HideInInspector]
	public int	m_nutPriceTier;
	[HideInInspector]
	public int	m_wrenchPriceTier;
	[HideInInspector]
	public EUsedCurrency	m_usedCurrency;
	[HideInInspector][SerializeField]
	private string m_iapID;

	/// <summary>
	/// Real-currency materials are identified by their in-app purchase ID. All others fall back to
	/// the asset's own name, so those asset names act as IDs.
	/// </summary>
	public string m_id {
		get {
			if(m_usedCurrency == EUsedCurrency.REAL_CURRENCY)
				return m_iapID;
			else
				return name;
		}
	}
}
}
