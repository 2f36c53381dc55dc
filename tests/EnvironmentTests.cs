/*
 * Checks two environment pieces. The block light controller takes only the yaw of the level's
 * current block after a frame step. The environment info rejects a block category that is added a
 * second time.
 */
using System;
using Fenrivel.Enviroment;
using Fenrivel.Level;
using UnityEngine;
using Xunit;

public class EnvironmentTests
{
    [Fact]
    public void BlockLightTurnsToTheBlockYaw()
    {
        EngineHost.Reset();
        LevelConstructor level = TestSupport.Add<LevelConstructor>("Level");
        BlockLightController light = TestSupport.Add<BlockLightController>("Light");
        light.m_levelConstructor = level;
        light.transform.eulerAngles = new Vector3(30, 0, 5);
        EngineHost.Step(0.02f);
        Assert.Equal(new Vector3(30, 0, 5), light.transform.eulerAngles);
        GameObject block = new GameObject("Block");
        block.transform.eulerAngles = new Vector3(10, 45, 20);
        // With the block at (10, 45, 20), the light goes from (30, 0, 5) to (30, 45, 5): only Y is
        // copied, and its own X and Z stay.
        level.m_currentInstantBlockInfo = new InstanceBlockInfo { m_instance = block };
        EngineHost.Step(0.02f);
        Assert.Equal(new Vector3(30, 45, 5), light.transform.eulerAngles);
    }

    [Fact]
    public void EnvironmentCategoryAddedTwiceThrows()
    {
        EnvironmentInfo info = new EnvironmentInfo();
        info.AddNewEnvironmentInfo(BlockInfo.EBlockCategory.JUMP, 2);
        Assert.Throws<ArgumentException>(() => info.AddNewEnvironmentInfo(BlockInfo.EBlockCategory.JUMP, 3));
    }
}
