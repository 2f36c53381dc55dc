/*
 * One upgrade of a bike frame: the frame model it belongs to, the upgrade's name and the value
 * it gives.
 */
using System;

namespace Fenrivel.BikePlayer {
	[Serializable]
	public class ObjectUpgradeInfo {
		public string m_frameNameModel;
		public string m_upgradeName;
		public float m_value;
	}
}
