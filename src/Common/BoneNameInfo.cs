/*
 * Asset listing, in order, the names of the bones a skinned mesh is bound to.
 */
using UnityEngine;

namespace Fenrivel {
public class BoneNameInfo : ScriptableObject {
	public string[] m_boneName;
}
}
