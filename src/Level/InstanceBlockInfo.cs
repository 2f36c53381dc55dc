/*
 * A block placed in the level: its scene object.
 */
using UnityEngine;

namespace Fenrivel.Level
{
	public class InstanceBlockInfo
	{
		public GameObject m_instance;
	}
}
