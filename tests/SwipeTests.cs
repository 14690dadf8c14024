/*
 * Tests what a swipe does: the push with feeding and merging, the score and the save, difficulty
 * 3, refilling an empty board, game over, and refusal under an open layer.
 */
using UnityEngine;
using Xunit;

public class SwipeTests : SceneTest
{
    [Fact]
    public void aSwipePushesFeedsMergesScoresAndSaves()
    {
        // Column 1 holds 2, 2 and the feeder 64. The 2s merge into 4 at 1,7 and the feeder enters
        // below at 1,6, while the 8 of column 3, which has no feeder, slides to 3,7.
        var scene = continueWith(1, 1, 2, 1, 3, 2, 3, 1, 8, 1, -1, 64);
        scene.command("up");

        var labels = scene.controller.m_lblManager;
        Assert.Equal("1,6=64 1,7=4 3,7=8", board(scene));
        Assert.Equal("4", scene.controller.m_fontsManager.lblScore.text);
        Assert.Equal("+4", labels.lblAddScore.text);
        Assert.Equal("1", labels.lblCombo.text);
        Assert.False(GameController.instance.isLocked());
        Assert.Equal(1, DataManager.instance.getBestCombo());
        Assert.Equal("1,6=64 1,7=4 3,7=8", board(new Scene(false)));
        Assert.Equal("1", GameController.instance.m_step.ToString());
    }

    [Fact]
    public void onDifficulty3OnlyGroupsOfThreeMerge()
    {
        PlayerPrefs.SetString("NanDu", "3");
        var scene = continueWith(1, 1, 2, 1, 2, 2, 3, 1, 2, 3, 2, 2, 3, 3, 2);
        scene.command("up");

        // The pair in column 1 stays apart, while the three 2s of column 3 become one 4, scoring
        // 2+2+2 = 6.
        Assert.Equal("1,6=2 1,7=2 3,7=4", board(scene));
        Assert.Equal("6", scene.controller.m_fontsManager.lblScore.text);
    }

    [Fact]
    public void anEmptyBoardGetsNineNewCubes()
    {
        var scene = continueWith();
        scene.command("up");

        assertNineOnEvenCells(scene);
    }

    [Fact]
    public void aFullBoardIsGameOver()
    {
        var cells = new int[49 * 3];
        for (int i = 0; i < 49; i++)
        {
            // Cell i is m = i/7+1, n = i%7+1, holding 2 on even i and 4 on odd. Touching cells
            // differ by 1 or 7 in i, so no touching pair is equal and no merge can free a cell.
            cells[i * 3] = i / 7 + 1;
            cells[i * 3 + 1] = i % 7 + 1;
            cells[i * 3 + 2] = i % 2 == 0 ? 2 : 4;
        }
        var scene = continueWith(cells);
        scene.command("up");

        Assert.True(scene.controller.gameoverLayer.activeSelf);
        Assert.True(GameController.instance.isLocked());
    }

    [Fact]
    public void aSwipeUnderAnOpenLayerIsRefused()
    {
        var scene = continueWith(1, 1, 2, 1, 3, 2);
        scene.controller.BombLayer.SetActive(true);
        scene.command("up");

        Assert.Equal("1,1=2 1,3=2", board(scene));
        Assert.Equal("0", scene.controller.m_lblManager.lblStep.text);
        Assert.True(scene.sound.m_swipeDisableSource.isPlaying);
        Assert.False(scene.sound.m_swipeSource.isPlaying);
    }
}
