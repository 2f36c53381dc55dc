/*
 * Builds the level block by block; m_currentInstantBlockInfo is the block the rider is on.
 */
using UnityEngine;

namespace Fenrivel.Level
{
	public class LevelConstructor : MonoBehaviour
	{
		public InstanceBlockInfo m_currentInstantBlockInfo;
	}
}
