/*
 * Runs a player profile's login, save, remote load and logout against a backend server seeded with
 * two users. The local profile and the ProfileManager come from ApplicationFactory. Loads report
 * through events whose loading flag moves from NONE to DONE or FAILED, and the test pumps frames
 * until that happens.
 */
using System.Collections.Generic;
using Backend;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Factory;
using UnityEngine;
using Xunit;

public class ProfileTests
{
    const string Users = "{\"1001\": {\"level\": 2, \"playCount\": 5, \"hearts\": 3, \"loginBonus\": {\"type\": \"daily\", \"bonus\": {\"count\": 3, \"coins\": 100}}}, \"1002\": {\"level\": 4}}";

    // Log in and save; another user's profile through ProfileManager; a failed load; log out.
    [Fact]
    public void LogInLoadSaveOtherProfilesAndLogOut()
    {
        using (BackendServer server = TestSupport.StartBackend(Users))
        {
            PlayerProfile profile = ApplicationFactory.GetLocalPlayerProfile();
            EProfileLoadingFlag status = EProfileLoadingFlag.NONE;
            profile.me_onFinishLoadProfileAWS += (err, data, loading, p) => status = loading;
            profile.LogIn("1001", "tokenA");
            // Login is asynchronous; when the flag leaves NONE, the profile's level, hearts and
            // login bonus type and prize are filled from the user document.
            TestSupport.RunUntil(() => status != EProfileLoadingFlag.NONE);
            Assert.Equal(EProfileLoadingFlag.DONE, status);
            Assert.True(profile.m_isLogIn);
            Assert.Equal(2, profile.m_currentLevel);
            Assert.Equal(3, profile.m_heartCount);
            Assert.Equal("daily", profile.m_bonusTypeName);
            Assert.Equal(100, profile.m_loginBonusDict["coins"]);

            profile.m_currentLevel = 3;
            profile.SaveProfile();
            // Saving writes the changed level back into user 1001's document on the server.
            TestSupport.RunUntil(() => server.GetDocument("1001").Contains("\"level\":3"));

            ProfileManager manager = ApplicationFactory.GetProfileManager();
            List<string> each = new List<string>();
            manager.me_onFinishLoadingEachProfile += (err, data, loading, p) => each.Add(p.m_userID + " " + data + " " + loading + " " + err);
            // Loading one data section for another user marks only that section ready, so
            // ESKIN_SET stays not ready.
            PlayerProfile other = manager.GetOrLoadProfile("1002", EProfileAWSDataFlag.CHARACTER_INFO, 0);
            TestSupport.RunUntil(() => manager.IsProfileDataReady("1002", EProfileAWSDataFlag.CHARACTER_INFO));
            Assert.Equal(4, other.m_currentLevel);
            Assert.False(manager.IsProfileDataReady("1002", EProfileAWSDataFlag.ESKIN_SET));
            // With the server stopped, loading a further section fails. After the earlier DONE
            // entry, the per-profile event reports data flag NONE, FAILED and the connection error
            // text.
            server.Stop();
            manager.GetOrLoadProfile("1002", EProfileAWSDataFlag.ESKIN_SET, 0);
            TestSupport.RunUntil(() => each.Count == 2);
            Assert.Equal(new[] { "1002 CHARACTER_INFO DONE ", "1002 NONE FAILED Couldn't connect to host" }, each);

            PlayerProfile unloaded = null;
            profile.me_onUnloadedProfileAWS += p => unloaded = p;
            // LogOut raises the unload event synchronously with the same profile and clears the
            // logged-in state.
            profile.LogOut();
            Assert.Same(profile, unloaded);
            Assert.False(profile.m_isLogIn);
        }
    }
}
