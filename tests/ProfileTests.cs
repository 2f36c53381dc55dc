using Backend;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Factory;
using UnityEngine;
using Xunit;

public class ProfileTests
{
    const string Users = "{\"1001\": {\"level\": 2, \"playCount\": 5, \"hearts\": 3, \"loginBonus\": {\"type\": \"daily\", \"bonus\": {\"count\": 3, \"coins\": 100}}}}";

    [Fact]
    public void LogInLoadsTheDocumentAndSaveStoresIt()
    {
        using (BackendServer server = TestSupport.StartBackend(Users))
        {
            PlayerProfile profile = ApplicationFactory.GetLocalPlayerProfile();
            EProfileLoadingFlag status = EProfileLoadingFlag.NONE;
            profile.me_onFinishLoadProfileAWS += (err, data, loading, p) => status = loading;
            profile.LogIn("1001", "tokenA");
            TestSupport.RunUntil(() => status != EProfileLoadingFlag.NONE);
            Assert.Equal(EProfileLoadingFlag.DONE, status);
            Assert.True(profile.m_isLogIn);
            Assert.Equal(2, profile.m_currentLevel);
            Assert.Equal(3, profile.m_heartCount);
            Assert.Equal("daily", profile.m_bonusTypeName);
            Assert.Equal(100, profile.m_loginBonusDict["coins"]);

            profile.m_currentLevel = 3;
            profile.SaveProfile();
            TestSupport.RunUntil(() => server.GetDocument("1001").Contains("\"level\":3"));
        }
    }
}
