/*
 * Base for one-shot graph requests: StartRequest lets a subclass's InternalStartRequest run once
 * per instance, and pm_facebookManager is the FacebookManager every subclass uses to start
 * coroutines and send API calls.
 */
using UnityEngine;
using Facebook.Unity;

namespace Fenrivel.Facebook.Request
{
    public abstract class FBRequestBase
    {
        private bool _alreadyFireRequest;

        protected FacebookManager pm_facebookManager = null;


        #region Abstract Methods

        protected abstract void InternalStartRequest();

        #endregion


        #region C# Constructor

        protected FBRequestBase(FacebookManager facebookManager)
        {
            _alreadyFireRequest = false;
            this.pm_facebookManager = facebookManager;
        }

        #endregion


        #region Open Methods

        public void StartRequest()
        {
            // Repeat calls are ignored, so retries must be scheduled inside the subclass.
            if (this._alreadyFireRequest)
                return;

            this._alreadyFireRequest = true;
            this.InternalStartRequest();
        }

        #endregion
    }
}
