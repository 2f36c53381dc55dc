/*
 * Puts a look on one model. Each slot pairs a part with the renderer that shows it; Initialize
 * wraps the renderers in MeshRendererWarper. ReadCustomSerializeInfo puts each part's element on
 * its slot (mesh, a material painted with the look's colours, bones under m_boneRoot) and keeps
 * the look, which WriteCustomSerializeInfo hands back. ValidateSerializeInfo accepts a look of
 * this model whose elements and colours are in the catalogue and fit the slots. The subclasses
 * say which model types they dress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.IGP.VirtualEconomic;
using Fenrivel.Factory;

namespace Fenrivel.Customization {
public abstract class BaseCustomization : MonoBehaviour {

	[Serializable]
	public class PartSlot {
		public EPart m_part;
		public Renderer m_renderer;
	}

	public EModelType m_modelType;
	public PartSlot[] m_partSlots;
	public Transform m_boneRoot;

	private Dictionary<EPart, MeshRendererWarper> _warpers;
	protected CustomizeAssetCollection _assetCollection;
	private CustomSerializeInfo _currentInfo;

	public string m_characterName { get; private set; }

	protected abstract bool IsModelOfThis(EModelType modelType);

	public void Initialize() {
		_assetCollection = ApplicationFactory.GetVirtualEconomicManager().m_customizeAssetCollection;
		_warpers = new Dictionary<EPart, MeshRendererWarper>();
		foreach(PartSlot slot in m_partSlots) {
			_warpers.Add(slot.m_part, new MeshRendererWarper(slot.m_renderer));
		}
		_currentInfo = new CustomSerializeInfo();
		_currentInfo.m_modelType = m_modelType;
	}

	/// <summary>
	/// Dresses the model in the free goods and the default colours.
	/// </summary>
	public void SetDefaultSkin(VirtualEconomicManager vm) {
		CustomSerializeInfo info = new CustomSerializeInfo();
		info.m_modelType = m_modelType;
		foreach(VirtualGoodPart good in vm.m_partGoods) {
			string elementKey = good.GetElementKey(m_modelType);
			if(good.m_isFree && elementKey != null && _warpers.ContainsKey(good.m_part) && info.m_elements.ContainsKey(good.m_part) == false) {
				info.m_elements.Add(good.m_part, elementKey);
			}
		}
		foreach(KeyValuePair<EColorMask, CustomizationColorInfo> defaultColor in _assetCollection.m_defaultFreeColorInfo) {
			info.m_colors.Add(defaultColor.Key, defaultColor.Value.m_id);
		}
		ReadCustomSerializeInfo(info);
	}

	public void SetCharacterNameToCurrentCharacter(PlayerProfile playerProfile) {
		m_characterName = playerProfile.m_currentCharacter;
	}

	public bool ValidateSerializeInfo(CustomSerializeInfo info) {
		if(info == null || IsModelOfThis(info.m_modelType) == false) {
			return false;
		}
		foreach(KeyValuePair<EPart, string> element in info.m_elements) {
			PartCustomElement partElement;
			if(_warpers.ContainsKey(element.Key) == false || _assetCollection.m_customElementDict.TryGetValue(element.Value, out partElement) == false
				|| partElement.m_part != element.Key || partElement.m_modelType != info.m_modelType) {
				return false;
			}
		}
		foreach(string colorID in info.m_colors.Values) {
			if(_assetCollection.m_availableColor.Exists(color => color.m_id == colorID) == false) {
				return false;
			}
		}
		return true;
	}

	public void ReadCustomSerializeInfo(CustomSerializeInfo info) {
		foreach(KeyValuePair<EPart, string> element in info.m_elements) {
			PartCustomElement partElement = _assetCollection.m_customElementDict[element.Value];
			MeshRendererWarper warper = _warpers[element.Key];
			warper.m_shareMesh = partElement.m_mesh;
			warper.m_shareMaterial = CreateMaterial(warper.m_shareMaterial, partElement, info);
			warper.SetBone(m_boneRoot, partElement.m_boneInfo);
		}
		m_modelType = info.m_modelType;
		_currentInfo = info;
	}

	public CustomSerializeInfo WriteCustomSerializeInfo() {
		CustomSerializeInfo info = new CustomSerializeInfo();
		info.m_modelType = _currentInfo.m_modelType;
		info.m_elements = new Dictionary<EPart, string>(_currentInfo.m_elements);
		info.m_colors = new Dictionary<EColorMask, string>(_currentInfo.m_colors);
		return info;
	}

	/// <summary>
	/// A copy of the renderer's material with the element's base texture, tinted with the look's
	/// colour of the first mask channel the element has.
	/// </summary>
	private Material CreateMaterial(Material source, PartCustomElement partElement, CustomSerializeInfo info) {
		Material material = new Material(source);
		material.name = partElement.m_id;
		material.mainTexture = partElement.m_baseTexture;
		foreach(KeyValuePair<EColorMask, string> color in info.m_colors) {
			if(partElement.HasColorMask(color.Key)) {
				material.color = _assetCollection.m_availableColor.Find(colorInfo => colorInfo.m_id == color.Value).m_color;
				break;
			}
		}
		return material;
	}
}
}
