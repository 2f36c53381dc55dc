/*
 * Posts the player's score to the graph service. Failures are retried one second later until
 * three attempts have run; then the error goes to the callback. Success gives a null error.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace Fenrivel.Facebook.Request
{
    public class FBRequestUpdateScore : FBRequestBase
    {
        private int _score;
        /// <summary>
        /// Counts attempts started, the first included. RequestUpdateScore raises it before any
        /// wait, so the sequence runs 1, fail, 2, fail, 3, fail; then 3 &lt; 3 is false and the
        /// error goes out, three attempts in all.
        /// </summary>
        private int _retryCount;

        private FBAutomateRequestHandle _requestHandle;


        public FBRequestUpdateScore(int score, FBAutomateRequestHandle requestHandle, FacebookManager facebookManager) : base(facebookManager)
        {
            this._score = score;
            this._requestHandle = requestHandle;
            // Assigning both delegates takes the handle over, replacing whatever callbacks it held
            // before.
            this._requestHandle.me_onSuccessRequest = OnSuccessRequest;
            this._requestHandle.me_onFBRequestError = OnFBRequestError;
        }


        /// <summary>
        /// Callback on finish update score.
        /// </summary>
        public System.Action<FBRequestError?> me_onUpdateScoreCallback { private get; set; }


        private bool ShouldWeRetryAgain()
        {
            return _retryCount < 3;
        }


        protected override void InternalStartRequest()
        {
            pm_facebookManager.StartCoroutine(RequestUpdateScore(0f));
        }

        /// <summary>
        /// The delay is counted down by Time.deltaTime once per frame; with 0 the loop is skipped
        /// and the post goes out before StartCoroutine returns.
        /// </summary>
        private IEnumerator RequestUpdateScore(float delay)
        {
            _retryCount++;

            while (delay > 0)
            {
                delay -= UnityEngine.Time.deltaTime;
                yield return null;
            }

            var formData = new Dictionary<string, string>();
            formData.Add("score", _score.ToString());
            // The answer comes back through the handle, which routes it to OnSuccessRequest or
            // OnFBRequestError below.
            pm_facebookManager.API("/me/scores", HttpMethod.POST, _requestHandle.OnFBResultCallBack, formData);
        }

        //-------------------------------------------------------------------------

        private void OnFBRequestError(FBRequestError error)
        {
            if (ShouldWeRetryAgain())
                pm_facebookManager.StartCoroutine(RequestUpdateScore(1.0f));
            else
            {
                // With no callback set, the final failure ends silently.
                if (this.me_onUpdateScoreCallback != null)
                    me_onUpdateScoreCallback(error);
            }
        }

        private void OnSuccessRequest(IGraphResult result, IDictionary<string, object> jsonDict)
        {
            // Success reports a null error only; the result dictionary is not read.
            if (this.me_onUpdateScoreCallback != null)
                me_onUpdateScoreCallback(null);
        }
    }
}
