/*
 * Drives one rock through the engine host in order: kept kinematic and still without a
 * PlayerGround collider, released after ground appears, then checked for speed holding, a Player
 * collision and a rise; each step uses the state the last one left.
 */
using Fenrivel.Level;
using UnityEngine;
using Xunit;

public class RollingRockObstacleTests
{
    [Fact]
    public void RockWaitsForGroundAndHoldsSpeed()
    {
        EngineHost.Reset();
        GameObject go = new GameObject("Rock");
        go.transform.position = new Vector3(0, 3, 0);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        go.AddComponent<MeshRenderer>();
        RollingRockObstacle rock = go.AddComponent<RollingRockObstacle>();
        rock.m_userDefineSpeed = 4f;
        EngineHost.RunFrames(200, 0.02f);
        Assert.Equal(12f, rb.maxAngularVelocity); // speed 4 at half-height 0.5 needs 8, over the default 7
        Assert.True(rb.isKinematic);
        Assert.Equal(Vector3.zero, rb.velocity);

        GameObject ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("PlayerGround") };
        ground.AddComponent<BoxCollider>();
        ground.transform.localScale = new Vector3(100, 1, 100);
        EngineHost.RunFrames(2, 0.02f);
        Assert.True(rb.isKinematic);
        // Fails with "timed out" if the rock is still kinematic after 5000 steps of 0.02.
        TestSupport.RunUntil(() => !rb.isKinematic);
        Assert.True(rock);

        // host rolls it down to a new low, then holds it there
        rb.position = new Vector3(5, -2, 0);
        rb.velocity = new Vector3(3, -1, 0);
        EngineHost.Step(0.02f);
        EngineHost.Step(0.02f);
        // (3,-1,0) has a magnitude of about 3.16, and two steps must bring it to the set speed of
        // 4.
        Assert.Equal(4f, rb.velocity.magnitude, 4);

        Vector3 before = rb.velocity;
        GameObject player = new GameObject("Rider") { tag = "Player" };
        go.SendMessage("OnCollisionEnter", new Collision(player.AddComponent<Rigidbody>()));
        rb.velocity = new Vector3(-1, 0, 0);
        EngineHost.Step(0.02f);
        // After the Player collision, the overwritten (-1,0,0) must be replaced by exactly the
        // earlier velocity.
        Assert.True(before == rb.velocity);

        rb.position = new Vector3(6, 1.5f, 0);
        EngineHost.Step(0.02f);
        // Raised 3.5 above the low of -2, the rock is expected to move at 0.84 of that velocity.
        Assert.True(before * 0.84f == rb.velocity);
    }
}
