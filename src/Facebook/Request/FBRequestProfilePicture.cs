/*
 * Downloads a user's profile picture as a Texture2D and passes it to a callback. Three
 * constructors chain into one that stores the size options and registers this object's handlers on
 * the given handle. Attempts follow the same pattern as the profile-info request. Each attempt
 * raises the retry count, and failures reschedule after one second while fewer than three attempts
 * have run. The final error reaches the callback with a null texture.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace Fenrivel.Facebook.Request
{
    public class FBRequestProfilePicture : FBRequestBase
    {
        private Texture2D _profilePicture;
        private string _userID;
        private int _retryCount;
        private EFBPictureSize _pictureSize;

        private int _restrictWidth;
        private int _restrictHeight;

        private FBAutomateRequestHandle _requestHandle;

        /// <summary>
        /// Defaults to a 100 by 100 restriction and EFBPictureSize.NONE.
        /// </summary>
        public FBRequestProfilePicture(FacebookManager facebookManager, FBAutomateRequestHandle requestHandle, string userID) : this(facebookManager, requestHandle, 100, 100, EFBPictureSize.NONE, userID)
        {
        }

        public FBRequestProfilePicture(FacebookManager facebookManager, FBAutomateRequestHandle requestHandle, int restrictWidth, int restrictHeight, string userID) : this(facebookManager, requestHandle, restrictWidth, restrictHeight, EFBPictureSize.NONE, userID)
        {
        }

        public FBRequestProfilePicture(FacebookManager facebookManager, FBAutomateRequestHandle requestHandle, int restrictWidth, int restrictHeight, EFBPictureSize pictureSize, string userID) : base(facebookManager)
        {
            this._pictureSize = pictureSize;
            this._restrictWidth = restrictWidth;
            this._restrictHeight = restrictHeight;
            this._userID = userID;
            this._requestHandle = requestHandle;
            // Assigning overwrites any earlier handlers, so the handle must not be shared with
            // another request.
            this._requestHandle.me_onFBRequestError = OnFBRequestError;
            this._requestHandle.me_onSuccessRequest = OnSuccessRequest;
        }


        //---------------------------- 

        /// <summary>
        /// Callback on Load profile picture.
        /// </summary>
        public D_OnFacebookLoadProfilePicture me_callbackOnLoadProfilePicture { private get; set; }

        /// <summary>
        /// Gets the request user I.
        /// </summary>
        /// <value>The m_request user I.</value>
        public string m_requestUserID
        {
            get { return this._userID; }
        }

        //-------------------------------------------------------------------------

        private string GetStringEnumSize(EFBPictureSize size)
        {
            // Any value without its own case, NONE included, maps to "square".
            switch (size)
            {
                case EFBPictureSize.SQUARE: return "square";
                case EFBPictureSize.SMALL: return "small";
                case EFBPictureSize.NORMAL: return "normal";
                case EFBPictureSize.LARGE: return "large";
                default: return "square";
            }
        }

        //-------------------------------------------------------------------------

        private bool ShouldWeRetryAgain()
        {
            return _retryCount < 3;
        }


        protected override void InternalStartRequest()
        {
            pm_facebookManager.StartCoroutine(RequestProfilePicture(0f));
        }

        private IEnumerator RequestProfilePicture(float delay)
        {
            _retryCount++;

            // Waits frame by frame; a zero delay skips the wait.
            while (delay > 0)
            {
                delay -= UnityEngine.Time.deltaTime;
                yield return null;
            }

            Dictionary<string, string> formData = new Dictionary<string, string>();
            formData.Add("type", GetStringEnumSize(_pictureSize));
            formData.Add("width", _restrictWidth.ToString());
            formData.Add("height", _restrictHeight.ToString());

            // The path is the user ID followed by /picture, so ID 123 gives "/123/picture"; the
            // form data asks for the picture's size.
            string url = string.Format("/{0}/picture", _userID);
            pm_facebookManager.API(url, HttpMethod.GET, _requestHandle.OnFBResultCallBack, formData);
        }

        //-------------------------------------------------------------------------

        private void OnSuccessRequest(IGraphResult result, IDictionary<string, object> jsonDict)
        {
            // Ownership of the texture passes to the callback. With no callback, the texture is
            // destroyed at once rather than left allocated.
            if (me_callbackOnLoadProfilePicture != null)
                me_callbackOnLoadProfilePicture(null, _userID, result.Texture);
            else
                GameObject.Destroy(result.Texture);
        }

        private void OnFBRequestError(FBRequestError error)
        {
            // Same limit as in the profile-info request: the third failed attempt is final.
            if (ShouldWeRetryAgain())
                pm_facebookManager.StartCoroutine(RequestProfilePicture(1.0f));
            else
            {
                if (me_callbackOnLoadProfilePicture != null)
                    me_callbackOnLoadProfilePicture(error, _userID, null);
            }
        }
    }
}
