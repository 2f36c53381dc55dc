/*
 * An item of the shop: its id and price; a price of 0 makes it free.
 */
namespace Fenrivel.IGP.VirtualEconomic
{
	public class VirtualGood
	{
		public string m_id;
		public int m_price;

		public VirtualGood()
		{
		}

		public bool m_isFree
		{
			get { return m_price == 0; }
		}
	}
}
