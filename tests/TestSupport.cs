// Shared by the tests: they use the engine's static state, so they run one at a time, each from
// a reset engine; the backend stand-in is started on the port the game's config names.
using System;
using Backend;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Config;
using Fenrivel.Factory;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSupport
{
    public static int BackendPort()
    {
        ConfigProxy proxy = (ConfigProxy)Resources.Load("Config/ConfigProxy", typeof(ConfigProxy));
        return new Uri(proxy.m_gameConfig.m_awsConfig.m_elasticBeanStalkURL).Port;
    }

    /// <summary>Resets the engine and starts the backend stand-in seeded with the given users.</summary>
    public static BackendServer StartBackend(string usersJson)
    {
        EngineHost.Reset();
        string dataFile = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(dataFile, usersJson);
        BackendServer server = new BackendServer(BackendPort(), dataFile);
        server.Start();
        return server;
    }

    /// <summary>Logs the local profile in and runs frames until its load has finished.</summary>
    public static PlayerProfile LogIn(string id)
    {
        PlayerProfile profile = ApplicationFactory.GetLocalPlayerProfile();
        bool done = false;
        profile.me_onFinishLoadProfileAWS += (err, data, loading, p) => done = true;
        profile.LogIn(id, "token" + id);
        RunUntil(() => done);
        return profile;
    }

    public static void RunUntil(Func<bool> done)
    {
        Assert.True(EngineHost.RunUntil(done, 0.02f, 5000), "timed out");
    }

    public static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
