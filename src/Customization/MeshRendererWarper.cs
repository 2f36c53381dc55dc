/*
 * Wraps either a SkinnedMeshRenderer, or a MeshRenderer with its MeshFilter, behind one interface
 * for swapping shared materials and meshes and rebinding bones. The constructor decides which kind
 * it holds. Any other renderer type leaves every field null, and m_isAlive then reports false.
 */
using UnityEngine;
using System.Collections.Generic;
using Fenrivel.Customization;

namespace Fenrivel.Customization {
public class MeshRendererWarper {
	
	private SkinnedMeshRenderer 	_smr;
	private MeshRenderer			_mr;
	private MeshFilter				_mf;
	
	public MeshRendererWarper (Renderer renderer) {
		_smr = renderer as SkinnedMeshRenderer;
		if (_smr == null) {
			_mr = renderer as MeshRenderer;
			if (_mr != null) {
				// Reading material makes Unity give this renderer its own material instance, so
				// later edits do not change the shared asset.
				_mr.material = _mr.material;
				_mf = renderer.GetComponent( typeof(MeshFilter)) as MeshFilter;
			}
		}else {
			_smr.material = _smr.material;
			_mr = null;
			_mf = null;
		}
	}
	
	public Material m_shareMaterial {
		get { 
			if(_smr != null)	return _smr.sharedMaterial;
			if(_mr != null)		return _mr.sharedMaterial;
			return null;
		}
		set {
			if(_smr != null)	_smr.sharedMaterial = value;
			else				_mr.sharedMaterial = value;
		}
	}
	
	public Mesh m_shareMesh {
		get { 
			if(_smr != null)		return _smr.sharedMesh;
			if(_mf != null)			return _mf.sharedMesh;
			return null;
		}
		set {
			if(_smr != null)	_smr.sharedMesh = value;
			else if(_mf!=null)	_mf.sharedMesh = value;
		}
	}
	
	public int m_boneCount
	{
		get { 
			if (_smr == null)
				return 0;
			return _smr.bones.Length; }
	}
	
	public bool m_isAlive {
		get { return (_smr != null || _mr != null || _mf != null); }
	}
	
	public void SetBone(Transform root, BoneNameInfo boneNamesInfo) {
		if(_smr!=null)
		if(boneNamesInfo != null)
		if( boneNamesInfo.m_boneName != null)
		if( root != null) {
			string[] boneList = boneNamesInfo.m_boneName;
			List<Transform> bones = new List<Transform>();
			
			Component[] components = root.GetComponentsInChildren(typeof(Transform), true);
			if (components == null || components.Length == 0) {
				return;
			}
			
			// Bones are resolved in the order of the name list, searching all children including
			// inactive ones. The first transform with a matching name wins, and a missing name
			// leaves null in its slot, so positions stay aligned with the name list.
			for(int i = 0 ; i < boneList.Length ; i++) {
				string boneName = boneList[i];
				Transform target = null;
				foreach(Transform transform in components) {
					if(transform.name == boneName) {
						target = transform;
						break;
					}
				}
				bones.Add(target);
			}
			_smr.bones = bones.ToArray();
		}
	}
}
}
