/*
 * Bike part shop item: after base initialization it keeps the first custom element's icon and id
 * as its only element, so lookups match only that id and return key or icon just for the bike
 * model.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenrivel.Customization;
using Fenrivel.IGP.IAP;


namespace Fenrivel.IGP.VirtualEconomic
{
	public class VirtualGoodBikePart : VirtualGoodPart
	{
		public string m_bikeElementKey{ get { return _bikeElementKey; } }
		string _bikeElementKey = null;

		public VirtualGoodBikePart()
			: base()
		{}

		// Base Override
		public override void Initialize( NewPartInfo newPartInfo, IAPManager iapManager )
		{
			base.Initialize( newPartInfo, iapManager );
			
			// Indexing element 0 requires at least one custom element; an empty collection throws
			// here.
			System.Collections.ObjectModel.ReadOnlyCollection<PartCustomElement> customElements = newPartInfo.m_partCustomElements;
			m_icon = customElements[0].m_icon;
			_bikeElementKey = customElements[0].m_id;
		}

		public override bool HaveElement( string elementID )
		{
			return (elementID == _bikeElementKey);
		}

		public override string GetElementKey( EModelType modelType )
		{
			// Any other model type gets null.
			if ( modelType == EModelType.BIKE )
				return _bikeElementKey ;	
			return null;
		}
		
		public override Texture2D GetElementIcon( EModelType modelType )
		{
			if ( modelType == EModelType.BIKE)
				return m_icon;
			return null;
		}
	}

} // Fenrivel.IGP.VirtualEconomic
