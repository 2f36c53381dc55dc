/*
 * Asset holding two GameConfig references, one for builds and one for the editor, each exposed
 * read-only.
 */
using UnityEngine;

namespace Fenrivel.Config
{
	public class ConfigProxy : ScriptableObject
	{
		[SerializeField]
		private GameConfig _gameConfig;
		[SerializeField]
		private GameConfig _editorGameConfig;

		public GameConfig m_gameConfig
		{
			get { return _gameConfig; }
		}

		public GameConfig m_editorGameConfig
		{
			get { return _editorGameConfig; }
		}
	}
}
