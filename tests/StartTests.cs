/*
 * Tests the start of a new game and the reload of a saved one, with each scene built directly from
 * Scene rather than through continueWith.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void aNewGameOnTheFirstStartShowsHowToPlayUntilClosed()
    {
        var scene = new Scene(true);
        var labels = scene.controller.m_lblManager;

        assertNineOnEvenCells(scene);
        for (int i = 1; i <= 7; i++)
        {
            // Every feeder around the 7 by 7 board, in rows and columns -1 and 9, starts with a
            // cube.
            Assert.True(scene.cell(i, -1) > 0 && scene.cell(i, 9) > 0 && scene.cell(-1, i) > 0 && scene.cell(9, i) > 0);
        }
        Assert.Equal("0", scene.controller.m_fontsManager.lblScore.text);
        Assert.Equal("1", labels.lblLevel.text);
        Assert.Equal("3 3 3", labels.lbltxtitem01.text + " " + labels.lbltxtitem02.text + " " + labels.lbltxtitem03.text);
        Assert.Equal(labels.lblTips.GetComponent<lblTipsController>().basicControl, labels.lblTips.GetComponent<Text>().text);
        Assert.True(scene.controller.HowToPlayLayer.activeSelf);

        // While the how-to-play is open, a swipe moves nothing, feeders included, and counts no
        // step.
        var start = board(scene, -1, 9);
        scene.command("up");
        Assert.Equal(start, board(scene, -1, 9));
        Assert.Equal("0", labels.lblStep.text);

        scene.command("close");
        scene.command("up");
        Assert.False(scene.controller.HowToPlayLayer.activeSelf);
        Assert.Equal("1", labels.lblStep.text);
        for (int m = 1; m <= 7; m++)
        {
            //the cubes of columns 2, 4 and 6 and their feeders pushed up; the odd columns stay empty
            Assert.Equal(m % 2 == 0, scene.cell(m, 7) != 0);
            // Row 1 is left empty after the push, in the even columns too.
            Assert.Equal(0, scene.cell(m, 1));
        }
    }

    [Fact]
    public void aContinuedGameHasTheSavedBoardScoreAndStep()
    {
        var played = new Scene(true);
        played.command("close");
        played.command("up");

        // This scene is built from the prefs file the first scene saved to, which persists across
        // scenes within a test.
        var continued = new Scene(false);
        Assert.Equal(board(played, -1, 9), board(continued, -1, 9));
        Assert.Equal(played.controller.m_fontsManager.lblScore.text, continued.controller.m_fontsManager.lblScore.text);
        Assert.Equal("1", continued.controller.m_lblManager.lblStep.text);
        Assert.False(continued.controller.HowToPlayLayer.activeSelf);
    }
}
