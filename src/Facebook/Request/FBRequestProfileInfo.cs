/*
 * Fetches one user's first and last name from the graph service and hands a ProfileInfo to a
 * callback. StartRequest runs the first attempt. Each failure reported by the handle schedules
 * another attempt one second later, until three attempts have run. After that, the error goes to
 * the callback.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace Fenrivel.Facebook.Request
{
    /// <summary>
    /// The constructor takes the user ID first and the display name second.
    /// </summary>
    public struct ProfileInfo
    {
        private string _profileName;
        private string _userID;

        public ProfileInfo(string userID, string profileName)
        {
            this._profileName = profileName;
            this._userID = userID;
        }

        public string m_profileName
        {
            get { return this._profileName; }
        }

        public string m_userID
        {
            get { return this._userID; }
        }
    }

    public class FBRequestProfileInfo : FBRequestBase
    {
        private string _userID;
        private ProfileInfo _profileInfo;
        private int _retryCount;

        private FBAutomateRequestHandle _requestHandle;


        public FBRequestProfileInfo(FacebookManager facebookManager, string userID, FBAutomateRequestHandle requestHandle) : base(facebookManager)
        {
            this._userID = userID;
            this._requestHandle = requestHandle;
            // These bindings make this object the handle's only listener, so each request needs
            // its own handle.
            this._requestHandle.me_onSuccessRequest = OnSuccessRequest;
            this._requestHandle.me_onFBRequestError = OnFBRequestError;
        }


        /// <summary>
        /// Gets request user ID.
        /// </summary>
        /// <value>The m_request user I.</value>
        public string m_requestUserID
        {
            get { return this._userID; }
        }

        /// <summary>
        /// Callback on finish request profile info.
        /// </summary>
        /// <value>The md on finish request profile info.</value>
        public D_OnFinishRequestProfileInfo md_onFinishRequestProfileInfo { private get; set; }




        /// <summary>
        /// _retryCount rises at the start of every attempt. Errors after attempts 1 and 2 therefore
        /// retry, and the error after attempt 3 is final, giving at most three API calls.
        /// </summary>
        private bool ShouldWeRetryAgain()
        {
            return _retryCount < 3;
        }


        protected override void InternalStartRequest()
        {
            pm_facebookManager.StartCoroutine(RequestProfileInfo(0f));
        }

        private IEnumerator RequestProfileInfo(float delay)
        {
            _retryCount++;

            // Counts the delay down by each frame's time. With 0 the loop is skipped and the call
            // goes out in the frame the coroutine starts.
            while (delay > 0)
            {
                delay -= UnityEngine.Time.deltaTime;
                yield return null;
            }

            var formData = new Dictionary<string, string>();
            formData.Add("fields", "first_name,last_name,email");
            // The result goes to the handle, which calls OnSuccessRequest or OnFBRequestError.
            pm_facebookManager.API(_userID, HttpMethod.GET, _requestHandle.OnFBResultCallBack, formData);
        }

        //-------------------------------------------------------------------------

        private void OnFBRequestError(FBRequestError error)
        {
            if (ShouldWeRetryAgain())
                pm_facebookManager.StartCoroutine(RequestProfileInfo(1.0f));
            else
            {
                // On final failure, the callback gets the error and an empty ProfileInfo whose
                // name and ID are null.
                if (this.md_onFinishRequestProfileInfo != null)
                    md_onFinishRequestProfileInfo(error, _userID, new ProfileInfo(null, null));
            }
        }

        private void OnSuccessRequest(IGraphResult result, IDictionary<string, object> jsonDict)
        {
            if (this.md_onFinishRequestProfileInfo != null)
            {
                // Both keys must be present in the response or the indexer throws. A first_name of
                // A and a last_name of B give "A B". Nothing is built when no callback is set.
                this._profileInfo = new ProfileInfo(_userID,
                    jsonDict["first_name"]
                    + " "
                    + jsonDict["last_name"]
                );

                md_onFinishRequestProfileInfo(null, _userID, _profileInfo);
            }
        }
    }
}
