/*
 * ScriptableObject that lists the mesh variants available for one part type.
 */
using UnityEngine;
using Fenrivel;


namespace Fenrivel.Customization {
public class PartInfo : ScriptableObject {
	public EPart m_partType;
	public MeshInfo[] m_meshInfo;
}
}
