/*
 * Runs the AWS request layer end to end against local HTTP listeners. Covers plain GET and POST
 * through WWW, retries and error reporting of the elastic request, the bounds of the exponential
 * backoff, and the flow when another device takes over a login. FreeUrl and Serve supply ports and
 * scripted answers. TestSupport.RunUntil keeps driving coroutines until a condition holds, so each
 * step waits for its own callback before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Backend;
using Fenrivel.AWS;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Config;
using Fenrivel.Factory;
using Fenrivel.HUD;
using Fenrivel.HUD.Facebook;
using UnityEngine;
using Xunit;

public class AWSTests
{
	/// <summary>
	/// Binding port 0 lets the OS pick a free port, and the listener is then stopped. Nothing
	/// listens on the returned URL unless Serve starts a listener there, so requests to it are
	/// refused.
	/// </summary>
	static string FreeUrl()
	{
		TcpListener t = new TcpListener(IPAddress.Loopback, 0);
		t.Start();
		int port = ((IPEndPoint)t.LocalEndpoint).Port;
		t.Stop();
		return "http://127.0.0.1:" + port;
	}

	// answer(request, body) gives status, ERR-CODE (or null) and body text
	static HttpListener Serve(out string url, Func<HttpListenerRequest, string, (int, string, string)> answer)
	{
		url = FreeUrl();
		HttpListener l = new HttpListener();
		l.Prefixes.Add(url + "/");
		l.Start();
		// Answers requests one at a time on a background task. When the using block disposes the
		// listener, GetContext throws, and the empty catch ends the loop.
		Task.Run(() => {
			try {
				while (true) {
					HttpListenerContext c = l.GetContext();
					// The answer callback gets the request and its whole body as text, and returns
					// status, ERR-CODE and body text.
					var (status, code, text) = answer(c.Request, new StreamReader(c.Request.InputStream).ReadToEnd());
					c.Response.StatusCode = status;
					// The ERR-CODE header is sent only for a non-null code; the elastic request
					// reports it back as m_errCode.
					if (code != null) c.Response.Headers["ERR-CODE"] = code;
					c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(text));
					c.Response.Close();
				}
			} catch (Exception) { }
		});
		return l;
	}

	// GET with a query and POST with headers reach a local server; the callback gets the finished WWW.
	[Fact]
	public void RequestCoroutineSendsGetAndPostThroughWWW()
	{
		EngineHost.Reset();
		// The echo server replies "method|q|X-Test|body", so each field of the sent request can be
		// checked in the reply text.
		using (Serve(out string url, (r, body) => (200, null, r.HttpMethod + "|" + r.QueryString["q"] + "|" + r.Headers["X-Test"] + "|" + body)))
		{
			AWSMonoBehaviour host = TestSupport.Add<AWSMonoBehaviour>("host");
			List<WWW> got = new List<WWW>();
			// The query value "a b&c" has to be escaped to arrive intact; the GET sends no X-Test
			// header and no body, so those two fields come back empty.
			host.StartCoroutine(new AWSRequest(url + "/get", null, null, new Dictionary<string, string> { { "q", "a b&c" } }, got.Add).StartRequestCoroutine());
			host.StartCoroutine(new AWSRequest(url + "/post", Encoding.UTF8.GetBytes("data"), new Dictionary<string, string> { { "X-Test", "v" } }, null, got.Add).StartRequestCoroutine());
			// The two callbacks can finish in either order, which is why the checks below use
			// Contains rather than indexes.
			TestSupport.RunUntil(() => got.Count == 2);
			Assert.All(got, w => Assert.True(w.isDone));
			Assert.Contains(got, w => w.text == "GET|a b&c||");
			Assert.Contains(got, w => w.text == "POST||v|data");
		}
	}

	// Refused: m_maxRetry backoff waits then m_cloudntConnectToHost; busy codes retried; authorize codes before the callback.
	[Fact]
	public void ElasticRequestRetriesAndReportsAuthorizeErrors()
	{
		EngineHost.Reset();
		AWSConfig config = ApplicationFactory.GetGameConfig().m_awsConfig;
		float expected = 0;
		// The backoff is built with the config's cap and time slot, and expected becomes the sum
		// of m_maxRetry delays, the least time the refused request at /x must take.
		for (int k = 0; k < 2; k++)
		{
			ExponentialBackoff backoff = new ExponentialBackoff(config.m_maxCollisionth, config.m_collisionTimeSlot);
			expected = 0;
			for (int i = 0; i < config.m_maxRetry; i++) expected += backoff.IncreaseCollisionAndGetDelay();
		}
		EngineHost.Reset();
		AWSMonoBehaviour host = TestSupport.Add<AWSMonoBehaviour>("host");
		AWSConfig noRetry = new AWSConfig();
		// With _maxRetry set to 0, a refused request reports straight away instead of backing off.
		EngineHost.SetSerializedField(noRetry, "_maxRetry", 0);
		List<string> log = new List<string>();
		int calls = 0;
		// Starts one elastic request and waits until its result callback has run. Results are
		// logged as "count refused errCode text", and authorize errors as "command error".
		Action<string, IAWSRetryConfig> run = (url, retry) => {
			int before = calls;
			host.StartCoroutine(new AWSElasticRequest(url, r => log.Add(++calls + " " + r.m_cloudntConnectToHost + " " + r.m_errCode + " " + r.m_text), (cmd, err) => log.Add(cmd + " " + err), retry).StartRequestCoroutine());
			TestSupport.RunUntil(() => calls > before);
		};
		// Codes are consumed in request order. /a gets two busy 500s and then a 200, /b gets
		// InvalidLoginAccessToken, and /c gets NoAccessTokenOrID.
		Queue<string> codes = new Queue<string>(new[] { "InternalServerError", "ProvisionedThroughputExceededException", null, "InvalidLoginAccessToken", "NoAccessTokenOrID" });
		using (Serve(out string url, (r, body) => { string code = codes.Dequeue(); return (code == null ? 200 : 500, code, code == null ? "body" : ""); }))
		{
			run(FreeUrl() + "/w", noRetry);
			run(url + "/a", config);
			float start = Time.time;
			run(FreeUrl() + "/x", config);
			// Elapsed game time must cover all the backoff waits before the refusal is reported.
			Assert.True(Time.time - start >= expected);
			run(url + "/b", config);
			run(url + "/c", config);
		}
		// Trace: 1 is refused with no retries. 2 gets past two busy codes and ends with "body". 3
		// is refused after the backoff. For /b and /c the error callback logs FB_TOKEN_ERROR or
		// DONT_HAVE_TOKEN_OR_ID before the result callback logs the code.
		Assert.Equal(new[] { "1 True  ", "2 False  body", "3 True  ", "/b FB_TOKEN_ERROR", "4 False InvalidLoginAccessToken ", "/c DONT_HAVE_TOKEN_OR_ID", "5 False NoAccessTokenOrID " }, log);
	}

	// Delays are whole slots below 2^collisions, the bound stopping at the cap.
	[Fact]
	public void BackoffBoundDoublesPerCollisionUpToTheCap()
	{
		EngineHost.Reset();
		float[] max = new float[5];
		// Running 300 times makes each bound all but certain to be reached; missing one of eight
		// slots 300 times has odds of (7/8)^300.
		for (int i = 0; i < 300; i++)
		{
			ExponentialBackoff backoff = new ExponentialBackoff(3, 0.5f);
			for (int c = 0; c < 5; c++)
			{
				float delay = backoff.IncreaseCollisionAndGetDelay();
				// Each delay must be a whole number of 0.5 s slots.
				Assert.Equal(0f, delay % 0.5f);
				max[c] = Math.Max(max[c], delay);
			}
		}
		// With a cap of 3, collision 1 allows slots 0..1 (max 0.5), collision 2 allows 0..3 (1.5),
		// and collision 3 allows 0..7 (3.5). Collisions 4 and 5 stay at 3.5.
		Assert.Equal(new[] { 0.5f, 1.5f, 3.5f, 3.5f, 3.5f }, max);
	}

	/// <summary>
	/// Sends a backend command as user 1001 with the given token and blocks until its callback
	/// runs.
	/// </summary>
	static void Send(string command, string token)
	{
		bool done = false;
		ApplicationFactory.GetAWSElasticBeanStalk().SendCommand(command, new Dictionary<string, string> { { "userID", "1001" }, { "accessToken", token } }, null, r => done = true);
		TestSupport.RunUntil(() => done);
	}

	/// <summary>
	/// Logs in with tokenA, then registers tokenB as another device would, so the local session's
	/// token is no longer the current one.
	/// </summary>
	static PlayerProfile LogInThenLoseLogin()
	{
		PlayerProfile profile = ApplicationFactory.GetLocalPlayerProfile();
		profile.LogIn("1001", "tokenA");
		TestSupport.RunUntil(() => profile.m_isLogIn);
		Send("/registerLogin", "tokenB");
		return profile;
	}

	// Another device logs in: no popup quits at once; else one warning, timeScale 0, hiding quits.
	[Fact]
	public void LostLoginShowsWarningOnceAndQuits()
	{
		using (BackendServer server = TestSupport.StartBackend("{\"1001\": {\"level\": 1}}"))
		{
			// With no warning popup in the scene, saving after the lost login makes the app quit.
			LogInThenLoseLogin().SaveProfile();
			TestSupport.RunUntil(() => EngineHost.hasQuit);

			EngineHost.Reset();
			// The popup sits under the PopupManager, its label is wired through the serialized
			// field, and it starts inactive.
			PopupManager manager = TestSupport.Add<PopupManager>("PopupManager");
			GameLoginWarningPopup popup = TestSupport.Add<GameLoginWarningPopup>("Warning");
			popup.transform.parent = manager.transform;
			UILabel label = TestSupport.Add<UILabel>("Label");
			EngineHost.SetSerializedField(popup, "_messageLabel", label);
			popup.gameObject.SetActive(false);
			PlayerProfile profile = LogInThenLoseLogin();
			// A direct validation with the old token does not show the popup; only the profile's
			// own save below does.
			Send("/validateLogin", "tokenA");
			Assert.False(popup.m_isShowing);
			profile.SaveProfile();
			TestSupport.RunUntil(() => popup.m_isShowing);
			Assert.Equal("Someone have login this account", label.text);
			Assert.Equal(0f, Time.timeScale);
			// A second failing command leaves the single warning as it is, and the app does not
			// quit until the popup is hidden.
			Send("/loadProfile", "");
			Assert.Equal("Someone have login this account", label.text);
			Assert.False(EngineHost.hasQuit);
			popup.Hide();
			Assert.True(EngineHost.hasQuit);
		}
	}
}
