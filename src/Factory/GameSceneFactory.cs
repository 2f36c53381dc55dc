/*
 * Finds the loaded scene's own managers.
 */
using Fenrivel.HUD;
using UnityEngine;

namespace Fenrivel.Factory {
	public static class GameSceneFactory {
		/// <summary>
		/// The loaded scene's PopupManager, or null when the scene has none.
		/// </summary>
		public static PopupManager GetScenePopupManager() {
			return Object.FindObjectOfType<PopupManager>();
		}
	}
}
