/*
 * Checks two effects. ParticleIgnoreTimeScale advances a particle system by real time, and with
 * prewarm set it starts one lifetime in. TrailRendererManager spawns a trail under itself while
 * the player is airborne and fast enough, detaches it once the player lands slowly, keeps only the
 * newest detached trails and clears everything on game reset.
 */
using Fenrivel.BikePlayer;
using Fenrivel.Events;
using Fenrivel.Particles;
using UnityEngine;
using Xunit;

public class ParticleTests
{
    [Fact]
    public void ParticlesRunOnRealTimeAndPrewarmOneLifetime()
    {
        EngineHost.Reset();
        ParticleSystem ps = TestSupport.Add<ParticleSystem>("Fx");
        ps.startLifetime = 2f;
        ps.gameObject.AddComponent<ParticleIgnoreTimeScale>().m_prewarm = true;
        EngineHost.Step(0.02f);
        // Prewarm advances the system by its 2 s start lifetime on the first frame.
        Assert.Equal(2f, ps.time, 4);
        // At time scale 0, five 0.1 s frames still advance it by 0.5 s, giving 2.5.
        Time.timeScale = 0f;
        EngineHost.RunFrames(5, 0.1f);
        Assert.Equal(2.5f, ps.time, 4);
    }

    [Fact]
    public void TrailsSpawnDropKeepTwoAndClearOnReset()
    {
        EngineHost.Reset();
        Player player = TestSupport.Add<Player>("Player");
        player.m_minimumSpeed = 5f;
        GameObject prefab = new GameObject("Trail");
        prefab.AddComponent<TrailRenderer>();
        TrailRendererManager manager = TestSupport.Add<TrailRendererManager>("Manager");
        manager.transform.position = new Vector3(3, 0, 0);
        manager.m_trailRendererPrefab = prefab;
        EngineHost.Step(0.02f);
        Assert.Equal(0, manager.transform.childCount);

        Transform[] trails = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // A height below zero and a speed of 10, above the minimum of 5, spawn one trail. A
            // height of 0 and a speed of 1 detach it to the scene root at the manager's position.
            player.m_HeightFromGround = -1f;
            player.m_Speed = 10f;
            EngineHost.Step(0.02f);
            trails[i] = manager.transform.GetChild(0);
            Assert.Equal(1, manager.transform.childCount);
            Assert.Equal(240f, trails[i].GetComponent<TrailRenderer>().material.mainTextureScale.x);
            player.m_HeightFromGround = 0f;
            player.m_Speed = 1f;
            EngineHost.Step(0.02f);
            Assert.Equal(0, manager.transform.childCount);
            Assert.Null(trails[i].parent);
            Assert.Equal(new Vector3(3, 0, 0), trails[i].position);
        }
        // The third trail's texture X scale has dropped from 240 to 24 since it was detached.
        Assert.Equal(24f, trails[2].GetComponent<TrailRenderer>().material.mainTextureScale.x);
        // One more step destroys the oldest detached trail and keeps the last two.
        EngineHost.Step(0.02f);
        Assert.False(trails[0]);
        Assert.True(trails[1] && trails[2]);

        player.m_HeightFromGround = -1f;
        player.m_Speed = 10f;
        EngineHost.Step(0.02f);
        Transform live = manager.transform.GetChild(0);
        // GAME_RESET destroys both detached trails and the live one.
        EventMonoBehavior.RaiseEvent(EMTBEventType.GAME_RESET);
        Assert.False(trails[1] || trails[2] || live);
    }
}
