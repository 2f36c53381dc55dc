/*
 * The shop's goods, made from the customization catalogue: a VirtualGoodBikePart for each bike
 * part, a VirtualGoodPart for each rider part and a VirtualGoodColor for each colour.
 * ValidateCustomSerializeInfo accepts a look only when every element and colour in it is free or
 * owned by the local player.
 */
using System.Collections.Generic;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Customization;
using Fenrivel.IGP.IAP;

namespace Fenrivel.IGP.VirtualEconomic
{
	public class VirtualEconomicManager
	{
		private readonly PlayerProfile _localPlayerProfile;
		private readonly IAPManager _iapManager;

		public VirtualEconomicManager(PlayerProfile localPlayerProfile)
		{
			_localPlayerProfile = localPlayerProfile;
			_iapManager = new IAPManager();
			m_customizeAssetCollection = new CustomizeAssetCollection();
			m_partGoods = new List<VirtualGoodPart>();
			m_colorGoods = new List<VirtualGoodColor>();
			foreach ( NewPartInfo newPartInfo in m_customizeAssetCollection.m_newPartInfoDict.Values )
			{
				VirtualGoodPart good = m_customizeAssetCollection.IsBikePart( newPartInfo.m_part ) ? new VirtualGoodBikePart() : new VirtualGoodPart();
				good.Initialize( newPartInfo, _iapManager );
				m_partGoods.Add( good );
			}
			foreach ( CustomizationColorInfo colorInfo in m_customizeAssetCollection.m_availableColor )
			{
				VirtualGoodColor good = new VirtualGoodColor();
				good.m_id = colorInfo.m_id;
				good.m_price = colorInfo.m_price;
				good.m_color = colorInfo.m_color;
				m_colorGoods.Add( good );
			}
		}

		public CustomizeAssetCollection m_customizeAssetCollection { get; private set; }
		public List<VirtualGoodPart> m_partGoods { get; private set; }
		public List<VirtualGoodColor> m_colorGoods { get; private set; }

		private bool IsOwnedOrFree( VirtualGood good )
		{
			return good != null && ( good.m_isFree || _localPlayerProfile.m_skinSet.Contains( good.m_id ) );
		}

		public bool ValidateCustomSerializeInfo( CustomSerializeInfo info )
		{
			foreach ( string elementID in info.m_elements.Values )
			{
				if ( !IsOwnedOrFree( m_partGoods.Find( good => good.HaveElement( elementID ) ) ) )
					return false;
			}
			foreach ( string colorID in info.m_colors.Values )
			{
				if ( !IsOwnedOrFree( m_colorGoods.Find( good => good.m_id == colorID ) ) )
					return false;
			}
			return true;
		}
	}
}
