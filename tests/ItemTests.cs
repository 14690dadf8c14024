/*
 * Tests the three items on a board of mixed cubes plus one feeder at 4,-1. The first item shrinks
 * cubes, the second bombs a tapped cube and its neighbours, and the third removes one tapped cube.
 * Each use lowers the item's count from 3 to 2. An item is chosen with the itemN command, and the
 * second and third are then applied by a tap on cell M N.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests : SceneTest
{
    static Scene itemBoard()
    {
        return continueWith(1, 1, 2, 3, 3, 32, 4, 4, 4, 4, 5, 8, 5, 5, 16, 6, 6, 64, 4, -1, 2);
    }

    static string tip(Scene scene)
    {
        return scene.controller.m_lblManager.lblTips.GetComponent<Text>().text;
    }

    [Fact]
    public void shrinkTurnsEvery4And8And16IntoA2()
    {
        var scene = itemBoard();
        scene.command("item1");

        Assert.Equal("1,1=2 3,3=32 4,4=2 4,5=2 5,5=2 6,6=64", board(scene));
        Assert.Equal("2", scene.controller.m_lblManager.lbltxtitem01.text);
        Assert.Equal(scene.controller.m_lblManager.lblTips.GetComponent<lblTipsController>().item01Tips, tip(scene));
    }

    [Fact]
    public void theBombRemovesTheTappedCubeAndTheCubesAroundItButNotAFeeder()
    {
        var scene = itemBoard();
        var selected = scene.controller.btnItem02.transform.Find("selected").gameObject;
        scene.command("item2");
        Assert.Equal(scene.controller.m_lblManager.lblTips.GetComponent<lblTipsController>().item02Tips, tip(scene));

        // A tap on a feeder leaves the bomb armed: the controller stays locked and the feeder
        // keeps its value.
        scene.command("tap 4 -1");
        Assert.True(GameController.instance.isLocked());
        Assert.Equal(2, scene.cell(4, -1));

        // The bomb clears the 3 by 3 block from 3,3 to 5,5 around 4,4, taking the 32, 4, 8 and 16.
        scene.command("tap 4 4");
        Assert.Equal("1,1=2 6,6=64", board(scene));
        Assert.Equal("2", scene.controller.m_lblManager.lbltxtitem02.text);
        Assert.False(GameController.instance.isLocked());
        Assert.False(selected.activeSelf);
        Assert.True(scene.sound.m_mergeSources[0].isPlaying);
    }

    [Fact]
    public void theHammerRemovesTheTappedCubeWhereItMovedAndATapOnNoCubeCancels()
    {
        var scene = itemBoard();
        scene.command("up");
        var moved = "1,7=2 3,7=32 4,5=2 4,6=4 4,7=8 5,7=16 6,7=64";
        Assert.Equal(moved, board(scene));

        scene.command("item3");
        // A tap on an empty cell cancels without using the hammer, so its count below drops from 3
        // only once.
        scene.command("tap 2 2");
        Assert.False(GameController.instance.isLocked());
        Assert.Equal(moved, board(scene));

        scene.command("item3");
        scene.command("tap 4 7");
        Assert.Equal("1,7=2 3,7=32 4,5=2 4,6=4 5,7=16 6,7=64", board(scene));
        Assert.Equal("2", scene.controller.m_lblManager.lbltxtitem03.text);
    }

    [Fact]
    public void withNoneLeftAnItemDoesNothing()
    {
        // This is set before the scene is built, so the game starts with no bombs.
        PlayerPrefs.SetInt("Item02", 0);
        var scene = itemBoard();
        scene.command("item2");
        scene.command("tap 4 4");

        Assert.Equal(scene.controller.m_lblManager.lblTips.GetComponent<lblTipsController>().item04Tips, tip(scene));
        Assert.Equal("1,1=2 3,3=32 4,4=4 4,5=8 5,5=16 6,6=64", board(scene));
        Assert.False(GameController.instance.isLocked());
    }
}
