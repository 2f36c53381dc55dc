/*
 * Each frame, this polls the local player profile fetched in Start. When the countdown reaches
 * zero below the maximum, it asks the profile to refill. It repaints the lights only when the held
 * count changes. It then shows either the held amount or a countdown in minutes and seconds. The
 * plus button forwards clicks to the assigned shop callback.
 */
using System;
using Fenrivel.BikePlayer.WorldMap;
using UnityEngine;
using Fenrivel.Factory;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.GameLocalization;

namespace Fenrivel.HUD.NewMainMenuHUD
{
    public class NewMainMenuHeartBar : MonoBehaviour
    {
        private PlayerProfile _playerProfile;
        [SerializeField]
        private UILabel _nextHeartTimeLeft;
        [SerializeField]
        private GameObject _nextHeartInfoGameObject;
        [SerializeField]
        private ButtonCallBack _plusButton;
        [SerializeField]
        public Action m_onOpenHeartShop;
        [SerializeField]
        private UISprite[] _countLightList;

        /// <summary>
        /// Starting at -1 makes the first Update paint the lights, unless the count is also -1.
        /// </summary>
        private int _prevCountHeart = -1;

        void Start()
        {
            _playerProfile = ApplicationFactory.GetLocalPlayerProfile();
            _plusButton.m_OnClick += OnPlusClick;
        }

        void Update()
        {
            TimeSpan timeLeftTillNextHeart = _playerProfile.m_timeLeftTillNextHeart;
            if (!_playerProfile.IsHeartAtMax() && timeLeftTillNextHeart.TotalSeconds <= 0d)
            {
                _playerProfile.RefillHearts();
            }

            if (_prevCountHeart != _playerProfile.m_heartCount)
            {
                _prevCountHeart = _playerProfile.m_heartCount;
                // One light per heart up to MAX_HEART (five), so _countLightList needs at least five
                // entries. For example, a count of 3 lights indices 0 to 2 and dims 3 and 4.
                for(int i = 0; i < PlayerProfile.MAX_HEART; ++i)
                {
                    if(i < _playerProfile.m_heartCount)
                    {
                        _countLightList[i].spriteName = "light_on";
                    }
                    else
                    {
                        _countLightList[i].spriteName = "light_off";

                    }
                }
            }

            if (_playerProfile.IsHeartAtMax())
            {
                _nextHeartTimeLeft.text = string.Format(GameLocalizationManager.GetTranslateText("ProteinBarAmount"), _playerProfile.m_heartCount);
            }
            else
            {
                // Only the Minutes and Seconds components are shown, so a wait of 1h 2m 5s
                // displays 2 and 5.
                _nextHeartTimeLeft.text = string.Format(GameLocalizationManager.GetTranslateText("NextProteinBarTime"), timeLeftTillNextHeart.Minutes, timeLeftTillNextHeart.Seconds);

            }
        }

        /// <summary>
        /// m_onOpenHeartShop is invoked with no null check, so it must be assigned before the first
        /// click.
        /// </summary>
        private void OnPlusClick()
        {
            //Open shop
            m_onOpenHeartShop();
        }
    }
}
