/*
 * The app's door to the Facebook SDK: login state, graph API calls and app requests. An app
 * request opens the SDK's dialog, so UI input is turned off until the caller's callback turns it
 * back on.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Fenrivel.Factory;
using UnityEngine;

namespace Fenrivel.Facebook
{
    public class FacebookManager : MonoBehaviour
    {
        public bool m_isLogin
        {
            get { return FB.IsLoggedIn; }
        }

        public void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, Dictionary<string, string> formData)
        {
            FB.API(query, method, callback, formData);
        }

        public void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            ApplicationFactory.GetNGUIHelper().EnableUIRecieveMask(false);
            FB.AppRequest(message, to, filters, excludeIds, maxRecipients, data, title, callback);
        }
    }
}
