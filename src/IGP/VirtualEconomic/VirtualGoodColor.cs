/*
 * Shop item whose only added data is one public Color32 colour.
 */
using UnityEngine;


namespace Fenrivel.IGP.VirtualEconomic
{

	public class VirtualGoodColor : VirtualGood
	{
		public Color32	m_color;

		public VirtualGoodColor()
			: base()
		{
		}
	}

} // Fenrivel.IGP.VirtualEconomic
