/*
 * Tests level progress and merge milestones, each on a saved game built with continueWith and
 * followed by an upward swipe.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : SceneTest
{
    [Fact]
    public void reachingTheTargetPassesTheLevel()
    {
        // The merge of the two 2s adds 4, which lifts the score from 996 to 1000; that passes
        // level 1 and sets level 2's target of 2000.
        PlayerPrefs.SetInt("NowScore", 996);
        var scene = continueWith(1, 1, 2, 1, 3, 2);
        scene.command("up");

        var labels = scene.controller.m_lblManager;
        Assert.Equal("2", labels.lblLevel.text);
        Assert.Equal("2000", labels.lblTarget.text);
        Assert.True(scene.controller.levelpassedLayer.activeSelf);
        Assert.Equal("2000", scene.controller.levelpassedLayer.transform.Find("lblTargetvalue").GetComponent<Text>().text);

        scene.command("close");
        // The step count keeps running across the level change, so this second swipe makes it 2.
        scene.command("up");
        Assert.False(scene.controller.levelpassedLayer.activeSelf);
        Assert.Equal("2", labels.lblStep.text);
    }

    [Fact]
    public void mergesInto512And2048And65536AreMilestones()
    {
        //a level whose target the merges don't reach
        PlayerPrefs.SetInt("Level", 1000);

        var scene = continueWith(1, 1, 256, 1, 2, 256);
        scene.command("up");
        Assert.Equal(512, scene.cell(1, 7));
        Assert.Equal("true", DataManager.instance.get512Showed());

        // PlayerPrefs stay shared within the test, so each continueWith replaces only the saved
        // cubes and the flags set before remain.
        scene = continueWith(1, 1, 1024, 1, 2, 1024);
        scene.command("up");
        Assert.Equal(2048, scene.cell(1, 7));
        Assert.Equal("true", PlayerPrefs.GetString("Achieve1", "false"));

        scene = continueWith(1, 1, 32768, 1, 2, 32768);
        scene.command("up");
        Assert.Equal(65536, scene.cell(1, 7));
        Assert.Equal("true", PlayerPrefs.GetString("Achieve6", "false"));
        Assert.True(scene.controller.levelpassedLayer.activeSelf);
    }

    [Fact]
    public void aBestComboOf3ReachesGameCenter()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        // In column 1, 2+2 gives 4, which meets the 4 to make 8, which meets the 8 to make 16:
        // three merges in one swipe, giving a combo of 3.
        var scene = continueWith(1, 1, 2, 1, 2, 2, 1, 3, 4, 1, 4, 8);
        scene.command("up");
        Player.Run(1);

        Assert.Equal("1,7=16", board(scene));
        Assert.Equal(3, DataManager.instance.getBestCombo());
        Assert.Contains("Game Center: achievement reword01", log.ToString());
    }
}
