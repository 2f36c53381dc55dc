/*
 * The customization catalogue asset: the colours a player can paint with, the free default
 * colour of each mask channel, the sets of parts with their elements, and the bike frames'
 * upgrades.
 */
using System.Collections.Generic;
using UnityEngine;
using Fenrivel.BikePlayer;

namespace Fenrivel.Customization {
public class CustomizationInfo : ScriptableObject {
	public CustomizationColorInfo[] m_availableCustomColors;
	public DefaultColorInfo[] m_defaultColorInfo;
	public CustomizationSetInfo[] m_customizationSetInfoes;
	public ObjectUpgradeInfo[] m_objectUpgradeInfoes;

	public ObjectUpgradeInfo[] GetObjectUpgradeInfoListByFrame(string frameNameModel) {
		List<ObjectUpgradeInfo> upgradeInfoes = new List<ObjectUpgradeInfo>();
		foreach(ObjectUpgradeInfo upgradeInfo in m_objectUpgradeInfoes) {
			if(upgradeInfo.m_frameNameModel == frameNameModel) {
				upgradeInfoes.Add(upgradeInfo);
			}
		}
		return upgradeInfoes.ToArray();
	}
}
}
