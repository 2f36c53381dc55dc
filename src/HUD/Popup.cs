/*
 * Base of the HUD's pop-ups. A pop-up is a scene object under its PopupManager, hidden until
 * Show: the first Show runs OnInitialize, then the object is activated, Setting receives the
 * caller's values and the show tween finishes. Hide deactivates it. An optional close button
 * hides it when clicked.
 */
using UnityEngine;

namespace Fenrivel.HUD
{
	public class Popup : MonoBehaviour
	{
		[SerializeField]
		private ButtonCallBack _closeButtonCallback = null;

		private bool _isInitialize = false;

		public bool m_isShowing
		{
			get { return gameObject.activeSelf; }
		}

		public void Show(params object[] setting)
		{
			if (_isInitialize == false)
			{
				_isInitialize = true;
				OnInitialize();
			}
			gameObject.SetActive(true);
			Setting(setting);
			OnTweenScalePopupFinish(GetComponent<UITweener>());
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
		}

		public virtual void Setting(params object[] setting)
		{
		}

		protected virtual void OnInitialize()
		{
			if (_closeButtonCallback != null)
			{
				_closeButtonCallback.m_OnClick += Hide;
			}
		}

		protected virtual void OnTweenScalePopupFinish(UITweener tweener)
		{
		}
	}
}
