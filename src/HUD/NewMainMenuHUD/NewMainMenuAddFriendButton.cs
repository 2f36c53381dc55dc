/*
 * Handles a click on the invite button: if the player is logged in to Facebook, it sends an app
 * request limited to friends who don't use the app yet; otherwise it shows a popup. Managers are
 * fetched once in Start, and the request callback turns UI input back on.
 */
using Facebook.Unity;
using Fenrivel.Factory;
using Fenrivel.Facebook;
using Fenrivel.Online;
using System.Collections.Generic;
using UnityEngine;

namespace Fenrivel.HUD.NewMainMenuHUD
{
    public class NewMainMenuAddFriendButton : MonoBehaviour
    {
        private FacebookManager _facebookManager;
        private NGUIHelper _nguiHelper;
        [SerializeField]
        private PopupManager _popupManager;

        private void Start()
        {
            _facebookManager = ApplicationFactory.GetFacebookManager();
            _nguiHelper = ApplicationFactory.GetNGUIHelper();
        }

        private void OnClick()
        {
            GameOnlineManager gameOnlineManager = ApplicationFactory.GetGameOnlineManager();
            // The login flag is read from the online manager's Facebook manager, not from the
            // cached _facebookManager.
            if (gameOnlineManager.m_facebookManager.m_isLogin)
            {
                List<object> filters = new List<object>();
                // "app_non_users" tells the Facebook SDK to list only friends who don't use the
                // app yet.
                filters.Add("app_non_users");
                _facebookManager.AppRequest("Invite You To Play Xcite Mountain bike", null, filters, null, null, null, "Invites", OnFBAppRequestResult);
            }
            else
            {
                _popupManager.ShowPopup(typeof(GoPlayAddFriendPopUp), new object[0]);
            }
        }

        private void OnFBAppRequestResult(IAppRequestResult resultCallback)
        {
            // The result is never inspected, so input comes back after a success, a cancel or an
            // error alike.
            _nguiHelper.EnableUIRecieveMask(true);
        }
    }
}
