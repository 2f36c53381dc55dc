/*
 * Serializable description of one part variant for one model type, holding its mesh, bone names,
 * icon and mask textures. Its identity and part type come from the NewPartInfo passed to
 * Initialize. That reference is not serialized, so Initialize must run after loading and before
 * m_part, m_id, m_partId or m_setId are read.
 */
using UnityEngine;
using System;
using Fenrivel;

namespace Fenrivel.Customization {
[Serializable]
public class PartCustomElement {

	[SerializeField]
	private EModelType		_modelType;
	[SerializeField]
	private Texture2D		_icon;
	[SerializeField]
	private BoneNameInfo	_boneInfo;
	[SerializeField]
	private Mesh			_mesh;
	
	[SerializeField, HideInInspector]
	private Texture2D		_baseTexture;
	[SerializeField, HideInInspector]
	private Texture2D		_maskTexture;
	[SerializeField, HideInInspector]
	private byte			_maskColor;
	
	[NonSerialized]
	private NewPartInfo _newPartInfo;
	
	public BoneNameInfo m_boneInfo {
		get { return _boneInfo; }
	}
	public Mesh m_mesh {
		get { return _mesh; }
	}
	public EModelType m_modelType
	{
		get { return _modelType; }
	}
	public EPart m_part {
		get { return _newPartInfo.m_part; }
	}
	public Texture2D m_icon {
		get { return _icon; }
	}
	public Texture2D m_baseTexture {
		get { return _baseTexture; }
	}
	public Texture2D m_maskTexture {
		get { return _maskTexture; }
	}
	public byte m_maskColor {
		get { return _maskColor; }
	}
	public string m_id {
		get {
			// Joins the part ID with the enum name of the model type, so part "A" for FEMALE gives
			// "AFEMALE" and each model type gets its own key.
			return _newPartInfo.m_id + _modelType;
		}
	}
	public string m_partId {
		get {
			return _newPartInfo.m_id;
		}
	}
	public string m_setId {
		get {
			return _newPartInfo.m_setID;
		}
	}
	public int m_boneCount
	{
		get { 
			if (m_boneInfo == null)
				return 0;
			return _boneInfo.m_boneName.Length; }
	}
	
	public void Initialize(NewPartInfo newPartInfo) {
		_newPartInfo = newPartInfo;
	}
	
	/// <summary>
	/// Bit test: with _maskColor 5 and a flag of 4, 5 &amp; 4 = 4 &gt; 0, so the result is true;
	/// any shared bit counts.
	/// </summary>
	public bool HasColorMask(EColorMask colorMask) {
		return ( _maskColor & (byte)colorMask)  > 0;
	}
}
}
