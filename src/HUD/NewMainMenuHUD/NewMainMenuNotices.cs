/*
 * The main menu's start: creates the daily bonus and trick notices for the scene's pop-ups and
 * loading screen, updates them each frame, and lets the heart bar open the heart shop.
 */
using Fenrivel.HUD.ContentNoticeHUD;
using Fenrivel.HUD.DailyBonus;
using Fenrivel.HUD.Loading;
using UnityEngine;

namespace Fenrivel.HUD.NewMainMenuHUD
{
    public class NewMainMenuNotices : MonoBehaviour
    {
        [SerializeField]
        private PopupManager _popupManager;
        [SerializeField]
        private LoadingSceneHUD _loadingSceneHUD;
        [SerializeField]
        private NewMainMenuHeartBar _heartBar;

        private DailyBonusNotice _dailyBonusNotice;
        private ContentNotice _contentNotice;

        private void Start()
        {
            _dailyBonusNotice = new DailyBonusNotice(_popupManager, _loadingSceneHUD);
            _contentNotice = new ContentNotice(_popupManager, _loadingSceneHUD);
            _heartBar.m_onOpenHeartShop = () => _popupManager.ShowPopup(typeof(HeartShopPopup));
        }

        private void Update()
        {
            _dailyBonusNotice.Update();
            _contentNotice.Update();
        }
    }
}
