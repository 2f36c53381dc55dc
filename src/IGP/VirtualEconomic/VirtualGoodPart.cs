/*
 * Shop item of one catalogue part: its id and price come from the part, and its elements are the
 * part's elements, one per model type.
 */
using System.Collections.ObjectModel;
using UnityEngine;
using Fenrivel.Customization;
using Fenrivel.IGP.IAP;

namespace Fenrivel.IGP.VirtualEconomic
{
	public class VirtualGoodPart : VirtualGood
	{
		public Texture2D m_icon;
		/// <summary>
		/// Only Initialize sets this. m_part and every element lookup read it, so calling any of
		/// them before Initialize throws.
		/// </summary>
		protected NewPartInfo _newPartInfo;

		public VirtualGoodPart()
			: base()
		{
		}

		public EPart m_part
		{
			get { return _newPartInfo.m_part; }
		}

		public virtual void Initialize( NewPartInfo newPartInfo, IAPManager iapManager )
		{
			_newPartInfo = newPartInfo;
			m_id = newPartInfo.m_id;
			m_price = newPartInfo.m_price;
		}

		/// <summary>
		/// VirtualEconomicManager.ValidateCustomSerializeInfo calls this to find the good that
		/// holds one element id of a saved look.
		/// </summary>
		public virtual bool HaveElement( string elementID )
		{
			return GetElement(elementID) != null;
		}

		public virtual string GetElementKey( EModelType modelType )
		{
			// Both getters give null when the part has no element of that model type, rather than
			// falling back to another type's element.
			PartCustomElement element = GetElement(modelType);
			return element == null ? null : element.m_id;
		}

		public virtual Texture2D GetElementIcon( EModelType modelType )
		{
			PartCustomElement element = GetElement(modelType);
			return element == null ? null : element.m_icon;
		}

		private PartCustomElement GetElement( string elementID )
		{
			// A linear scan that returns the first match, so if two elements share an id, the
			// later one is never found.
			foreach ( PartCustomElement element in _newPartInfo.m_partCustomElements )
			{
				if ( element.m_id == elementID )
					return element;
			}
			return null;
		}

		private PartCustomElement GetElement( EModelType modelType )
		{
			foreach ( PartCustomElement element in _newPartInfo.m_partCustomElements )
			{
				if ( element.m_modelType == modelType )
					return element;
			}
			return null;
		}
	}
}
