// A stand-in for the game's backend server, for running and testing the game's scripts on this
// machine. It keeps per-user documents in memory and does not verify request signatures or
// compute any game rules: documents are stored and returned as opaque JSON objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

namespace Backend
{
    public class BackendServer : IDisposable
    {
        private readonly int port;
        private readonly object stateLock = new object();
        private readonly Dictionary<string, string> documents = new Dictionary<string, string>();
        private readonly Dictionary<string, string> accessTokens = new Dictionary<string, string>();
        private HttpListener listener;

        public BackendServer(int port, string dataFile)
        {
            this.port = port;
            if (dataFile != null)
            {
                using (JsonDocument seed = JsonDocument.Parse(File.ReadAllText(dataFile)))
                {
                    foreach (JsonProperty user in seed.RootElement.EnumerateObject())
                        documents[user.Name] = user.Value.GetRawText();
                }
            }
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            listener.BeginGetContext(OnContext, listener);
        }

        public void Stop()
        {
            HttpListener current = listener;
            listener = null;
            if (current != null && current.IsListening)
                current.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        public string GetDocument(string userID)
        {
            lock (stateLock)
            {
                string document;
                return documents.TryGetValue(userID, out document) ? document : null;
            }
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListener current = (HttpListener)result.AsyncState;
            HttpListenerContext context;
            try
            {
                context = current.EndGetContext(result);
                current.BeginGetContext(OnContext, current);
            }
            catch (Exception)
            {
                return; // listener stopped
            }
            try
            {
                Handle(context);
            }
            catch (Exception)
            {
                try { context.Response.Abort(); } catch (Exception) { }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            // HttpListener answers 411 by itself to a POST with neither Content-Length nor a chunked
            // body, yet still hands the request over: leave it so it changes no state.
            if (request.HttpMethod == "POST" && request.Headers["Content-Length"] == null && request.Headers["Transfer-Encoding"] == null)
                return;
            string command = request.Url.AbsolutePath;
            string userID = request.QueryString["userID"];
            string accessToken = request.QueryString["accessToken"];

            if (command != "/registerLogin" && command != "/unregisterLogin" && command != "/validateLogin"
                && command != "/loadProfile" && command != "/saveProfile")
            {
                SendError(context.Response, 404, "UnknownCommand", "Unknown command " + command);
                return;
            }
            if (string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(accessToken))
            {
                SendError(context.Response, 400, "NoAccessTokenOrID", "userID and accessToken are required");
                return;
            }

            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            lock (stateLock)
            {
                if (command == "/registerLogin")
                {
                    accessTokens[userID] = accessToken;
                    if (!documents.ContainsKey(userID))
                        documents[userID] = "{}";
                    SendOk(context.Response, "{}");
                    return;
                }

                string currentToken;
                if (!accessTokens.TryGetValue(userID, out currentToken) || currentToken != accessToken)
                {
                    SendError(context.Response, 400, "InvalidLoginAccessToken", "Access token is not the current one");
                    return;
                }

                if (command == "/unregisterLogin")
                {
                    accessTokens.Remove(userID);
                    SendOk(context.Response, "{}");
                }
                else if (command == "/validateLogin")
                {
                    SendOk(context.Response, "{}");
                }
                else if (command == "/loadProfile")
                {
                    string targetUserID = request.QueryString["targetUserID"];
                    if (string.IsNullOrEmpty(targetUserID))
                        targetUserID = userID;
                    string document;
                    SendOk(context.Response, documents.TryGetValue(targetUserID, out document) ? document : "{}");
                }
                else // /saveProfile
                {
                    if (!IsJsonObject(body))
                    {
                        SendError(context.Response, 400, "InvalidDocument", "Body must be a JSON object");
                        return;
                    }
                    documents[userID] = body;
                    SendOk(context.Response, "{}");
                }
            }
        }

        private static bool IsJsonObject(string text)
        {
            try
            {
                using (JsonDocument parsed = JsonDocument.Parse(text))
                    return parsed.RootElement.ValueKind == JsonValueKind.Object;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        private static void SendOk(HttpListenerResponse response, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = 200;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static void SendError(HttpListenerResponse response, int status, string code, string message)
        {
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.Headers["ERR-CODE"] = code;
            response.Headers["ERR-MSG"] = message;
            response.ContentLength64 = 0;
            response.Close();
        }
    }
}
