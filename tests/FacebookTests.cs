/*
 * Drives the Facebook layer against fake graph data loaded with FB.SetGraphData. User 1 has
 * friends 2 and 3, users 2 and 3 have scores, and only users 1 and 2 are marked installed. Setup
 * resets the engine host, loads that graph and gets the manager from ApplicationFactory. Each
 * request is built by FBRequestFactory, started, and pumped with RunUntil or RunFrames until its
 * callback fires. The tests pin result shapes, retry timing on failure, score ranking and the
 * add-friend button's invite flow.
 */
using Facebook.Unity;
using Fenrivel.Facebook;
using Fenrivel.Facebook.Request;
using Fenrivel.Factory;
using Fenrivel.HUD;
using Fenrivel.HUD.NewMainMenuHUD;
using Fenrivel.Online;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FacebookTests
{
    /// <summary>
    /// User 9 is absent; the retry test later splices it in by replacing the "3":{ prefix.
    /// </summary>
    const string Graph = "{\"users\":{\"1\":{\"first_name\":\"Ann\",\"last_name\":\"Lee\",\"installed\":true,\"friends\":[\"2\",\"3\"]},\"2\":{\"first_name\":\"Bo\",\"last_name\":\"Kim\",\"installed\":true},\"3\":{\"first_name\":\"Cy\",\"last_name\":\"Ng\"}},\"scores\":{\"2\":50,\"3\":70}}";

    static FacebookManager Setup()
    {
        EngineHost.Reset();
        FB.SetGraphData(Graph);
        return ApplicationFactory.GetFacebookManager();
    }

    [Fact]
    public void ProfileInfoGivesTheNameAndRetriesFailuresThreeTimes()
    {
        FacebookManager fm = Setup();
        string name = null;
        FBRequestFactory.BuildeFBRequestProfileInfo(fm, "1", (e, id, info) => name = e == null ? info.m_profileName : "error").StartRequest();
        TestSupport.RunUntil(() => name != null);
        Assert.Equal("Ann Lee", name);

        // Unknown user: three calls a second apart, then one callback with the parsed error.
        List<FBRequestError?> errors = new List<FBRequestError?>();
        float start = Time.time;
        FBRequestFactory.BuildeFBRequestProfileInfo(fm, "9", (e, id, info) => { errors.Add(e); name = info.m_profileName; }).StartRequest();
        TestSupport.RunUntil(() => errors.Count > 0);
        // Three calls a second apart put the single error callback about two seconds after the
        // start; the 0.5 s slack covers frame steps.
        Assert.InRange(Time.time - start, 2.0f, 2.5f);
        // 200 more frames of 0.02 s (4 s) show that no further retry or callback follows.
        EngineHost.RunFrames(200, 0.02f);
        Assert.Single(errors);
        // The error carries the graph's code 100 and its type description, and the info passed
        // alongside has a null name.
        Assert.Equal(100, errors[0].Value.m_code);
        Assert.Equal("GraphMethodException", errors[0].Value.m_typeDescription);
        Assert.Null(name);

        // A retry that succeeds gives the name.
        name = null;
        start = Time.time;
        FBRequestFactory.BuildeFBRequestProfileInfo(fm, "9", (e, id, info) => name = e == null ? info.m_profileName : "error").StartRequest();
        // User 9 appears 0.2 s in, after the first call has failed, so the retry a second later
        // succeeds; that is why 1.0 to 1.5 s is expected.
        EngineHost.RunFrames(10, 0.02f);
        FB.SetGraphData(Graph.Replace("\"3\":{", "\"9\":{\"first_name\":\"Di\",\"last_name\":\"Ro\"},\"3\":{"));
        TestSupport.RunUntil(() => name != null);
        Assert.Equal("Di Ro", name);
        Assert.InRange(Time.time - start, 1.0f, 1.5f);
    }

    [Fact]
    public void EachPictureOverloadGivesTheAskedSize()
    {
        FacebookManager fm = Setup();
        Dictionary<string, string> got = new Dictionary<string, string>();
        // Cb returns a callback that files "id:code:size", or "id:size" on success, under a key,
        // with "null" for a missing texture, so all four requests can run at once.
        D_OnFacebookLoadProfilePicture Cb(string key) => (e, id, t) => got[key] = id + ":" + (e == null ? "" : e.Value.m_code + ":") + (t == null ? "null" : t.width + "x" + t.height);
        FBRequestFactory.BuildFBRequestProfilePicture(fm, 64, 32, EFBPictureSize.LARGE, "2", Cb("a")).StartRequest();
        FBRequestFactory.BuildFBRequestProfilePicture(fm, 40, 30, "3", Cb("b")).StartRequest();
        FBRequestFactory.BuildFBRequestProfilePicture(fm, "1", Cb("c")).StartRequest();
        FBRequestFactory.BuildFBRequestProfilePicture(fm, "9", Cb("d")).StartRequest();
        float start = Time.time;
        TestSupport.RunUntil(() => got.Count == 4);
        Assert.Equal("2:64x32", got["a"]);
        Assert.Equal("3:40x30", got["b"]);
        // Without size arguments the picture is 100x100; the unknown user gets code 100 and no
        // texture after the same two-second retry span.
        Assert.Equal("1:100x100", got["c"]);
        Assert.Equal("9:100:null", got["d"]);
        Assert.InRange(Time.time - start, 2.0f, 2.5f);
    }

    [Fact]
    public void ScoresAreUpdatedAndReadAndNameComesWithPicture()
    {
        FacebookManager fm = Setup();
        List<string> log = new List<string>();
        float start = Time.time;
        // Before FB.LogIn the score update fails after its retries with code 2500; once logged in
        // as user 1, the callback gets a null error.
        FBRequestFactory.BuildFBRequestUpdateScore(fm, 60, e => log.Add("out:" + e.Value.m_code)).StartRequest();
        TestSupport.RunUntil(() => log.Count == 1);
        Assert.InRange(Time.time - start, 2.0f, 2.5f);
        FB.LogIn("1");
        FBRequestFactory.BuildFBRequestUpdateScore(fm, 60, e => log.Add("in:" + e)).StartRequest();
        TestSupport.RunUntil(() => log.Count == 2);
        List<OnlineScoreObj> scores = null;
        FBRequestFactory.BuildFBRequestScores(fm, (e, s) => scores = s).StartRequest();
        TestSupport.RunUntil(() => scores != null);
        Assert.Equal(new[] { "out:2500", "in:" }, log);
        // Scores come back ranked highest first, including user 1's new 60, with names resolved
        // from the graph.
        Assert.Equal(new[] { "1:3:Cy Ng:70", "2:1:Ann Lee:60", "3:2:Bo Kim:50" },
            scores.ConvertAll(s => s.m_rank + ":" + s.m_userID + ":" + s.m_userName + ":" + s.m_score));

        // Name and picture in one callback; an unknown user gives the error with neither.
        D_OnFacebookLoadProfile cb = (e, id, n, t) => log.Add(id + ":" + (e == null ? "" : e.Value.m_code + ":") + n + ":" + (t == null ? "null" : t.width + "x" + t.height));
        FBRequestFactory.BuildFBRequestProfilePictureAndName(fm, "3", cb).StartRequest();
        FBRequestFactory.BuildFBRequestProfilePictureAndName(fm, EFBPictureSize.NORMAL, 80, 90, "2", cb).StartRequest();
        FBRequestFactory.BuildFBRequestProfilePictureAndName(fm, "9", cb).StartRequest();
        TestSupport.RunUntil(() => log.Count == 5);
        // Entries 0 and 1 are the score log. The default size is 100x100, and the explicit
        // overload takes width then height. User 9 gives code 100 with an empty name and no
        // texture.
        Assert.Equal(new[] { "3:Cy Ng:100x100", "2:Bo Kim:80x90", "9:100::null" }, log.GetRange(2, 3));
    }

    [Fact]
    public void AddFriendButtonInvitesNonUsersOrAsksToLogIn()
    {
        Setup();
        PopupManager pm = TestSupport.Add<PopupManager>("Popups");
        GameObject popup = new GameObject("GoPlay");
        popup.transform.parent = pm.transform;
        popup.AddComponent<GoPlayAddFriendPopUp>();
        popup.SetActive(false);
        NewMainMenuAddFriendButton button = TestSupport.Add<NewMainMenuAddFriendButton>("AddFriend");
        EngineHost.SetSerializedField(button, "_popupManager", pm);
        EngineHost.Step(0.02f);
        // Logged out, clicking the button opens the GoPlay add-friend popup under the popup
        // manager.
        Assert.True(UICamera.Click(button.gameObject));
        Assert.True(popup.activeSelf);

        popup.SetActive(false);
        FB.LogIn("1");
        UICamera.Click(button.gameObject);
        // Logged in, the click sets the UI event mask to 0, so a second click is refused; one step
        // later the mask is back to -1 and the popup stays closed.
        Assert.Equal(0, UICamera.eventReceiverMask);
        Assert.False(UICamera.Click(button.gameObject));
        EngineHost.Step(0.02f);
        Assert.Equal(-1, UICamera.eventReceiverMask);
        Assert.False(popup.activeSelf);
        // Reading each friend's apprequests shows an invite went only to user 3, the friend not
        // marked installed.
        Dictionary<string, int> invites = new Dictionary<string, int>();
        foreach (string id in new[] { "2", "3" })
            FB.API("/" + id + "/apprequests", HttpMethod.GET, r => invites[id] = ((List<object>)r.ResultDictionary["data"]).Count, null);
        EngineHost.Step(0.02f);
        Assert.Equal(0, invites["2"]);
        Assert.Equal(1, invites["3"]);
    }
}
