/*
 * Runs a profile-info request and a profile-picture request for one user together and hands
 * the name and the picture to one callback once both have answered; the first error of the two,
 * if any, comes with them.
 */
using UnityEngine;

namespace Fenrivel.Facebook.Request
{
    public class FBRequestProfilePictureAndName : FBRequestBase
    {
        private FBRequestProfileInfo _requestInfo;
        private FBRequestProfilePicture _requestPicture;

        private int _answerCount;
        private FBRequestError? _error;
        private string _profileName;
        private Texture2D _profilePicture;


        public FBRequestProfilePictureAndName(FacebookManager facebookManager, FBRequestProfileInfo requestInfo, FBRequestProfilePicture requestPicture) : base(facebookManager)
        {
            this._requestInfo = requestInfo;
            this._requestPicture = requestPicture;
            this._requestInfo.md_onFinishRequestProfileInfo = OnFinishRequestProfileInfo;
            this._requestPicture.me_callbackOnLoadProfilePicture = OnLoadProfilePicture;
        }


        /// <summary>
        /// Callback on load profile name and picture.
        /// </summary>
        public D_OnFacebookLoadProfile md_OnFacebookLoadProfile { private get; set; }


        protected override void InternalStartRequest()
        {
            _requestInfo.StartRequest();
            _requestPicture.StartRequest();
        }

        private void OnFinishRequestProfileInfo(FBRequestError? error, string userID, ProfileInfo profileInfo)
        {
            _profileName = profileInfo.m_profileName;
            OnAnswer(error);
        }

        private void OnLoadProfilePicture(FBRequestError? error, string userID, Texture2D profilePicture)
        {
            _profilePicture = profilePicture;
            OnAnswer(error);
        }

        private void OnAnswer(FBRequestError? error)
        {
            if (_error == null)
                _error = error;
            _answerCount++;
            if (_answerCount == 2 && md_OnFacebookLoadProfile != null)
                md_OnFacebookLoadProfile(_error, _requestInfo.m_requestUserID, _profileName, _profilePicture);
        }
    }
}
