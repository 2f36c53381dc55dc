/*
 * Shows the login bonus pop-up once, after the player is logged in and a one-second delay has
 * passed, when the profile holds bonus entries and neither a loading screen nor another pop-up is
 * showing. After that it tells the profile the bonus was shown. A static flag, reset by each
 * constructor, stops any repeat.
 */
using UnityEngine;
using Fenrivel.HUD;
using Fenrivel.HUD.Loading;
using Fenrivel.Factory;
using Fenrivel.BikePlayer.Profile;

namespace Fenrivel.HUD.DailyBonus
{
	public class DailyBonusNotice  {
		private PopupManager            _popupManager;
		private LoadingSceneHUD    		_loadingSceneHUD;
		static bool _alreadyShowNotice = false;
		private PlayerProfile               _playerProfile;
		float _delayLeft = 1;

		public DailyBonusNotice(PopupManager popupManager, LoadingSceneHUD loadingSceneHUD)
		{
			_alreadyShowNotice = false;
			_popupManager           = popupManager;
			_loadingSceneHUD       = loadingSceneHUD;
			_playerProfile = ApplicationFactory.GetLocalPlayerProfile();
		}


		public void Update()
		{
			// The delay does not start counting until the player is logged in.
			if(!_playerProfile.m_isLogIn)
			{
				return;
			}

			// delay popup show
			if(_delayLeft > 0)
			{
				_delayLeft -= Time.deltaTime;
				return;
			}

			if(!_alreadyShowNotice)
			{
				if(_playerProfile.m_loginBonusDict.Count > 0)
				{
					if(_loadingSceneHUD == null || !_loadingSceneHUD.m_isLoading)
					{
						if(!_popupManager.IsShowAnyPopup() && !_alreadyShowNotice)
						{
							// The flag is set before showing, so the pop-up can appear at most
							// once per constructed notice.
							_alreadyShowNotice = true;
                            _popupManager.ShowPopup(typeof(DailyBonusPopup), _playerProfile.m_bonusTypeName, _playerProfile.m_loginBonusDict);
							_playerProfile.OnFinishedShowDailyBonus();
						}
					}
				}
				else
				{
					// An empty bonus dictionary means there is nothing to show, so checking stops
					// for good.
					_alreadyShowNotice = true;
				}
			}
		}
	}
}
