/*
 * Loads the CustomizationInfo asset once and builds lookup tables from it. The tables hold the
 * available colours, the free default colour for each colour mask, and flat dictionaries of sets,
 * part infos and part elements keyed by ID. Callers query these tables or the helper predicates
 * instead of walking the nested set data.
 */
using UnityEngine;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Fenrivel.IGP.VirtualEconomic;

namespace Fenrivel.Customization {
public class CustomizeAssetCollection {
	
	public enum EError {
		FAIL,
		SEARCHING,
		SUCCESS,
	}
	
	private readonly CustomizationInfo _customizationInfo;
	
	// Dictionaries
	public readonly Dictionary<string, CustomizationSetInfo> m_customSetDict;
	public readonly Dictionary<string, NewPartInfo> m_newPartInfoDict;
	public readonly Dictionary<string, PartCustomElement> m_customElementDict;
	
	public CustomizeAssetCollection() {	
		// The constructor needs the asset at this Resources path, because every loop below reads
		// from it.
		_customizationInfo = Resources.Load("Customization/CustomizationInfo", typeof(CustomizationInfo)) as CustomizationInfo;

		m_availableColor = new List<CustomizationColorInfo>();
		foreach(CustomizationColorInfo colorInfo in _customizationInfo.m_availableCustomColors) {
			m_availableColor.Add(colorInfo);
		}
		
		m_defaultFreeColorInfo = new Dictionary<EColorMask, CustomizationColorInfo>();
		foreach(DefaultColorInfo defaultFreeColorInfo in _customizationInfo.m_defaultColorInfo) {
			m_defaultFreeColorInfo.Add(defaultFreeColorInfo.m_colorMask, defaultFreeColorInfo.m_customizationColorInfo);
		}
		
		m_customSetDict = new Dictionary<string, CustomizationSetInfo>();
		m_customElementDict = new Dictionary<string, PartCustomElement>();
		m_newPartInfoDict = new Dictionary<string, NewPartInfo>();
		
		foreach(CustomizationSetInfo setInfo in _customizationInfo.m_customizationSetInfoes) {
			// Dictionary.Add throws on a repeated key, so set IDs, part IDs and element keys must
			// each be unique across all sets, not only within one set.
			m_customSetDict.Add(setInfo.m_SetID, setInfo);
			ReadOnlyCollection<NewPartInfo> newPartInfo = setInfo.m_newPartInfoes;
			for(int j = 0 ; j < newPartInfo.Count ; j++) {
				m_newPartInfoDict.Add(newPartInfo[j].m_id, newPartInfo[j]);
			}
			Dictionary<EModelType, Dictionary<string, PartCustomElement>> partListDict = setInfo.m_customElementDict;
			// Each set groups its elements by model type. This loop merges them into one table, so
			// element keys must also differ between model types.
			foreach(Dictionary<string, PartCustomElement> partList in partListDict.Values) {
				foreach(KeyValuePair<string, PartCustomElement> part in partList) {
					m_customElementDict.Add(part.Key, part.Value);
				}
			}
		}
	}
	public CustomizationInfo m_customizationInfo {
		get { return _customizationInfo; }
	}
	
	public BikePlayer.ObjectUpgradeInfo[] GetObjectUpgradeInfoListByFrame (string frameNameModel) {
		return m_customizationInfo.GetObjectUpgradeInfoListByFrame(frameNameModel);
	}
	
	public List<CustomizationColorInfo> m_availableColor {
		get;
		private set;
	}
	public Dictionary<EColorMask, CustomizationColorInfo> m_defaultFreeColorInfo {
		get;
		private set;
	}
	public bool IsHumanoidModel(EModelType modelType) {
		return modelType == EModelType.FEMALE || modelType == EModelType.MALE;
	}
	
	public bool IsBikeModel(EModelType modelType) {
		return modelType == EModelType.BIKE;
	}

	public bool IsHumanoidPart(EPart part) {
		// Flag test: the result is true when part shares any bit with the humanoid mask, so a
		// combined value counts if it contains at least one humanoid bit.
		return (part & EPart.HUMANOID_ALL) > 0;
	}
	
	public bool IsBikePart(EPart part) {
		return (part & EPart.BIKE_ALL) > 0;
	}
	
	private void Assert(EModelType modelType, EPart part) {
	}
}
}
