/*
 * Routes one graph result to the request that owns this handle: an error, parsed by
 * FBRequestError.JsonToFBRequestError from the result's error payload, to me_onFBRequestError,
 * anything else with its result dictionary to me_onSuccessRequest.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace Fenrivel.Facebook.Request
{
    public class FBAutomateRequestHandle
    {
        public System.Action<IGraphResult, IDictionary<string, object>> me_onSuccessRequest;
        public System.Action<FBRequestError> me_onFBRequestError;

        public void OnFBResultCallBack(IGraphResult result)
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                if (me_onSuccessRequest != null)
                    me_onSuccessRequest(result, result.ResultDictionary);
                return;
            }

            object errorPayload = result.Error;
            if (result.ResultDictionary != null && result.ResultDictionary.ContainsKey("error"))
                errorPayload = result.ResultDictionary["error"];
            if (me_onFBRequestError != null)
                me_onFBRequestError(FBRequestError.JsonToFBRequestError(errorPayload));
        }
    }
}
