/*
 * Reads the app's scores from the graph service and hands them to the callback as
 * OnlineScoreObj, ranked in the order the service lists them. Failures are retried one second
 * later until three attempts have run; then the error goes to the callback with no scores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Fenrivel.Online;
using UnityEngine;

namespace Fenrivel.Facebook.Request
{
    public class FBRequestScores : FBRequestBase
    {
        private int _retryCount;

        private FBAutomateRequestHandle _requestHandle;


        public FBRequestScores(FacebookManager facebookManager, FBAutomateRequestHandle requestHandle) : base(facebookManager)
        {
            this._requestHandle = requestHandle;
            this._requestHandle.me_onSuccessRequest = OnSuccessRequest;
            this._requestHandle.me_onFBRequestError = OnFBRequestError;
        }


        /// <summary>
        /// Callback on finish request scores.
        /// </summary>
        public D_OnFinishRequestScores md_onFinishRequestScores { private get; set; }


        private bool ShouldWeRetryAgain()
        {
            return _retryCount < 3;
        }


        protected override void InternalStartRequest()
        {
            pm_facebookManager.StartCoroutine(RequestScores(0f));
        }

        private IEnumerator RequestScores(float delay)
        {
            _retryCount++;

            while (delay > 0)
            {
                delay -= UnityEngine.Time.deltaTime;
                yield return null;
            }

            var formData = new Dictionary<string, string>();
            formData.Add("fields", "score,user");
            pm_facebookManager.API("/app/scores", HttpMethod.GET, _requestHandle.OnFBResultCallBack, formData);
        }

        //-------------------------------------------------------------------------

        private void OnFBRequestError(FBRequestError error)
        {
            if (ShouldWeRetryAgain())
                pm_facebookManager.StartCoroutine(RequestScores(1.0f));
            else
            {
                if (this.md_onFinishRequestScores != null)
                    md_onFinishRequestScores(error, null);
            }
        }

        private void OnSuccessRequest(IGraphResult result, IDictionary<string, object> jsonDict)
        {
            if (this.md_onFinishRequestScores == null)
                return;

            // Each entry of "data" is {"score": n, "user": {"id": ..., "name": ...}}.
            List<OnlineScoreObj> scores = new List<OnlineScoreObj>();
            foreach (object entry in (IList<object>)jsonDict["data"])
            {
                IDictionary<string, object> scoreDict = (IDictionary<string, object>)entry;
                IDictionary<string, object> user = (IDictionary<string, object>)scoreDict["user"];
                scores.Add(new OnlineScoreObj(Convert.ToInt32(scoreDict["score"]), scores.Count + 1, (string)user["id"], (string)user["name"], null));
            }
            md_onFinishRequestScores(null, scores);
        }
    }
}
