/*
 * The loading screen; m_isLoading is true while it covers the scene.
 */
using UnityEngine;

namespace Fenrivel.HUD.Loading
{
	public class LoadingSceneHUD : MonoBehaviour
	{
		public bool m_isLoading;
	}
}
