/*
 * Records one unfulfilled purchase with its package, transaction ID and quantity; m_used starts
 * false.
 */
namespace Fenrivel.Online
{
	public struct UnfullfilledItemInfo
	{
		public string m_packageName;
		public string m_transactionID;
		public int m_quantity;
		public bool m_used;

		public UnfullfilledItemInfo(string packageName, string transactionID, int quantity)
		{
			m_packageName = packageName;
			m_transactionID = transactionID;
			m_quantity = quantity;
			m_used = false;
		}
	}
}
