/*
 * Stand-in for the Facebook SDK (a sign-in and social graph service), for running the game's
 * scripts outside the engine. It starts logged out; a host signs a user in with LogIn. It answers
 * from a small in-memory graph that the host gives it as JSON with SetGraphData:
 *   {"users": {"<id>": {"first_name": "...", "last_name": "...", "email": "...",
 *                       "installed": true, "friends": ["<id>", ...]}},
 *    "scores": {"<id>": 120}}
 * Graph paths answered: "<id>" or "me" (user fields), "/<id>/picture" (a blank texture of the
 * asked width and height, or of the asked type), "/me/scores" (POST a score), "/app/scores"
 * (all scores, highest first) and "/<id>/apprequests". An unknown user or path gives an error
 * payload {"message", "type", "code"}. Results arrive on the next frame, as from the SDK's own
 * callback object; an app request's dialog answers the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// The SDK's IResult also has RawResult and Cancelled. This stub's has only Error and
    /// ResultDictionary.
    /// </summary>
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    /// <summary>
    /// The SDK's IGraphResult also has ResultList. Here a list answer such as /app/scores appears
    /// only in ResultDictionary, under "data".
    /// </summary>
    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    /// <summary>
    /// The SDK's IAppRequestResult exposes RequestID and To. Here they appear only in
    /// ResultDictionary, under "request" and "to".
    /// </summary>
    public interface IAppRequestResult : IResult
    {
    }

    internal class GraphResult : IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
    }

    internal class FacebookCallbackRunner : MonoBehaviour
    {
        internal readonly Queue<Action> m_pending = new Queue<Action>();

        private void Update()
        {
            for (int count = m_pending.Count; count > 0; count--)
                m_pending.Dequeue()();
        }
    }

    public static class FB
    {
        private static Dictionary<string, object> _users = new Dictionary<string, object>();
        private static Dictionary<string, object> _scores = new Dictionary<string, object>();
        private static Dictionary<string, List<object>> _appRequests = new Dictionary<string, List<object>>();
        private static string _userID;
        private static int _requestCount;
        private static FacebookCallbackRunner _runner;

        public static bool IsLoggedIn
        {
            get { return _userID != null; }
        }

        /// <summary>
        /// Replaces the graph with the given data and logs out.
        /// </summary>
        public static void SetGraphData(string json)
        {
            Dictionary<string, object> graph = (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
            _users = graph.ContainsKey("users") ? (Dictionary<string, object>)graph["users"] : new Dictionary<string, object>();
            _scores = graph.ContainsKey("scores") ? (Dictionary<string, object>)graph["scores"] : new Dictionary<string, object>();
            _appRequests = new Dictionary<string, List<object>>();
            _userID = null;
        }

        /// <summary>
        /// Signs a user of the graph in, as the SDK's login dialog would; false for an unknown user.
        /// </summary>
        public static bool LogIn(string userID)
        {
            _userID = _users.ContainsKey(userID) ? userID : null;
            return IsLoggedIn;
        }

        /// <summary>
        /// In the SDK, callback and formData are optional parameters. Here every argument must be
        /// passed.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            GraphResult result = Answer(query.Trim('/').Split('/'), method, formData ?? new Dictionary<string, string>());
            Deliver(() => { if (callback != null) callback(result); });
        }

        /// <summary>
        /// Unlike the SDK, no dialog is shown, and excludeIds, maxRecipients, data and title are
        /// ignored. When to is null, the request goes to every friend of the user, or, with the
        /// "app_non_users" filter, only to friends without the game installed.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            GraphResult result;
            if (!IsLoggedIn)
                result = Fail("An active access token must be used to send app requests.", "OAuthException", 2500);
            else
            {
                List<string> recipients = new List<string>(to ?? FriendsOf(_userID, filters));
                string requestID = "request" + (++_requestCount);
                foreach (string recipient in recipients)
                {
                    if (!_appRequests.ContainsKey(recipient))
                        _appRequests[recipient] = new List<object>();
                    _appRequests[recipient].Add(new Dictionary<string, object> { { "id", requestID }, { "message", message }, { "from", _userID } });
                }
                result = new GraphResult { ResultDictionary = new Dictionary<string, object> { { "request", requestID }, { "to", recipients } } };
            }
            Deliver(() => { if (callback != null) callback(result); });
        }

        private static IEnumerable<string> FriendsOf(string userID, IEnumerable<object> filters)
        {
            bool onlyNonUsers = filters != null && new List<object>(filters).Contains("app_non_users");
            Dictionary<string, object> user = (Dictionary<string, object>)_users[userID];
            List<string> friends = new List<string>();
            foreach (object friend in user.ContainsKey("friends") ? (List<object>)user["friends"] : new List<object>())
            {
                Dictionary<string, object> friendUser = _users.ContainsKey((string)friend) ? (Dictionary<string, object>)_users[(string)friend] : null;
                bool installed = friendUser != null && friendUser.ContainsKey("installed") && (bool)friendUser["installed"];
                if (!onlyNonUsers || !installed)
                    friends.Add((string)friend);
            }
            return friends;
        }

        private static GraphResult Answer(string[] path, HttpMethod method, IDictionary<string, string> formData)
        {
            string id = path[0] == "me" ? _userID : path[0];
            if (path[0] == "app" && path.Length == 2 && path[1] == "scores")
                return Succeed(new Dictionary<string, object> { { "data", ScoreList() } });
            if (id == null)
                return Fail("An active access token must be used to query information about the current user.", "OAuthException", 2500);
            if (!_users.ContainsKey(id))
                return Fail("Unsupported get request. Object with ID '" + id + "' does not exist.", "GraphMethodException", 100);

            Dictionary<string, object> user = (Dictionary<string, object>)_users[id];
            if (path.Length == 1)
            {
                Dictionary<string, object> fields = new Dictionary<string, object> { { "id", id } };
                foreach (string field in new[] { "first_name", "last_name", "email" })
                    if (user.ContainsKey(field))
                        fields[field] = user[field];
                return Succeed(fields);
            }
            if (path.Length == 2 && path[1] == "picture")
            {
                int side = PictureSide(formData.ContainsKey("type") ? formData["type"] : "square");
                int width = formData.ContainsKey("width") ? int.Parse(formData["width"]) : side;
                int height = formData.ContainsKey("height") ? int.Parse(formData["height"]) : side;
                GraphResult picture = Succeed(new Dictionary<string, object> { { "width", width }, { "height", height } });
                picture.Texture = new Texture2D(width, height);
                return picture;
            }
            if (path.Length == 2 && path[1] == "scores" && method == HttpMethod.POST && id == _userID)
            {
                _scores[id] = long.Parse(formData["score"]);
                return Succeed(new Dictionary<string, object> { { "success", true } });
            }
            if (path.Length == 2 && path[1] == "apprequests")
                return Succeed(new Dictionary<string, object> { { "data", _appRequests.ContainsKey(id) ? _appRequests[id] : new List<object>() } });
            return Fail("Unknown path components: /" + string.Join("/", path, 1, path.Length - 1), "OAuthException", 2500);
        }

        private static int PictureSide(string type)
        {
            switch (type)
            {
                case "normal": return 100;
                case "large": return 200;
                default: return 50;
            }
        }

        private static List<object> ScoreList()
        {
            List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>(_scores);
            entries.Sort((a, b) => Convert.ToInt64(b.Value).CompareTo(Convert.ToInt64(a.Value)));
            List<object> scores = new List<object>();
            foreach (KeyValuePair<string, object> entry in entries)
            {
                Dictionary<string, object> user = _users.ContainsKey(entry.Key) ? (Dictionary<string, object>)_users[entry.Key] : new Dictionary<string, object>();
                string name = (user.ContainsKey("first_name") ? user["first_name"] : "") + " " + (user.ContainsKey("last_name") ? user["last_name"] : "");
                scores.Add(new Dictionary<string, object> { { "score", Convert.ToInt32(entry.Value) }, { "user", new Dictionary<string, object> { { "id", entry.Key }, { "name", name.Trim() } } } });
            }
            return scores;
        }

        private static GraphResult Succeed(Dictionary<string, object> dict)
        {
            return new GraphResult { ResultDictionary = dict };
        }

        private static GraphResult Fail(string message, string type, int code)
        {
            Dictionary<string, object> error = new Dictionary<string, object> { { "message", message }, { "type", type }, { "code", code } };
            return new GraphResult { Error = message, ResultDictionary = new Dictionary<string, object> { { "error", error } } };
        }

        private static void Deliver(Action answer)
        {
            if (_runner == null)
            {
                GameObject runnerObject = new GameObject("FacebookSDK");
                UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                _runner = runnerObject.AddComponent<FacebookCallbackRunner>();
            }
            _runner.m_pending.Enqueue(answer);
        }
    }
}
