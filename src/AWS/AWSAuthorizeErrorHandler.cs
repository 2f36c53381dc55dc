/*
 * Reacts to authorization failures reported by an AWSElasticBeanStalk. Once Initialize subscribes
 * to its me_onAuthorizeError event, a failure outside the login-management commands pauses the
 * game and shows a GameLoginWarningPopup whose hide callback quits the application. When no such
 * popup can be shown, it quits at once. _isShowingPopup keeps a second failure from opening
 * another popup, and OnDestroy removes the subscription.
 */
#region using region
using Fenrivel.Config;
using Fenrivel.Factory;
using Fenrivel.HUD;
using Fenrivel.HUD.Facebook;
using UnityEngine;
#endregion

namespace Fenrivel.AWS {
	public class AWSAuthorizeErrorHandler : MonoBehaviour {
		#region protected members
		#region variable declaration region
		protected AWSElasticBeanStalk _elasticBeanStalk;

		#endregion
		#endregion

		#region private members
		#region variable declaration region

		/// <summary>
		/// Guards Initialize so the handler subscribes only once; later calls, even with another
		/// instance, are ignored.
		/// </summary>
		private bool _isInitialize;
		private bool _isShowingPopup;
		#endregion
		#endregion

		#region public members

		public void Initialize(AWSElasticBeanStalk elasticBeanStalk) {
			if(_isInitialize == false) {
				_isShowingPopup = false;
				_isInitialize = true;
				_elasticBeanStalk = elasticBeanStalk;
				_elasticBeanStalk.me_onAuthorizeError += OnAuthorizeError;
			}
		}
		#endregion

		#region protected methods

		protected virtual void OnAuthorizeError(string command, EAuthorizeError err) {
			// Failures from the register, unregister and validate login commands never start the
			// quit flow.
			if(_isShowingPopup == false && command != "/registerLogin" && command != "/unregisterLogin" && command != "/validateLogin") {
				Debug.Log("Start quit process because : " + err);
				PopupManager popupManager = GameSceneFactory.GetScenePopupManager();
				if(popupManager != null && popupManager.HavePopupType(typeof(GameLoginWarningPopup))) {
					_isShowingPopup = true;
					// Setting timeScale to 0 freezes time-scaled gameplay while the popup waits
					// for the player.
					Time.timeScale = 0;
					if(err == EAuthorizeError.FB_TOKEN_ERROR) {
						System.Action onHideCb = OnHide;
						popupManager.ShowPopup(typeof(GameLoginWarningPopup), "Someone have login this account", onHideCb);
					} else if(err == EAuthorizeError.DONT_HAVE_TOKEN_OR_ID) {
						System.Action onHideCb = OnHide;
						popupManager.ShowPopup(typeof(GameLoginWarningPopup), "Don't have access token or userId. command:" + command, onHideCb);
					} else {
						Debug.LogWarning("Not handle error:" + err);
						Quit();
					}
				} else {
					Debug.LogWarning("Don't have PopupManager. Cannot show Warning Popup to player.");
					Quit();
				}
			}
		}

		protected void Quit() {
			Application.Quit();
		}

		protected virtual void OnHide() {
			Quit();
		}

		protected virtual void OnDestroy() {
			if(_elasticBeanStalk != null) {
				_elasticBeanStalk.me_onAuthorizeError -= OnAuthorizeError;
			}
			_elasticBeanStalk = null;
		}
		#endregion

	}
}
