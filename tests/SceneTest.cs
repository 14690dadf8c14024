using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

//the engine stand-in is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected SceneTest()
    {
        // xUnit builds a new instance for each test, so every test starts from emptied prefs in a
        // file of its own process.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "cube-tests-" + Environment.ProcessId + ".json"));
        PlayerPrefs.DeleteAll();
    }

    //continues a saved game whose cubes are (m, n, value) triples, the how-to-play already seen
    protected static Scene continueWith(params int[] cells)
    {
        var records = new List<DataManager.CubeRecord>();
        for (int i = 0; i < cells.Length; i += 3)
            records.Add(new DataManager.CubeRecord { key_cube = "cube_(_" + cells[i] + "_" + cells[i + 1] + "_)(Clone)", value_cube_tag = "nodetype_" + cells[i + 2] });
        PlayerPrefs.SetString("Cubes", JsonMapper.ToJson(records));
        PlayerPrefs.SetString("HelpShowed", "true");
        return new Scene(false);
    }

    //the cubes from cell from,from to cell to,to as "m,n=value"
    protected static string board(Scene scene, int from = 1, int to = 7)
    {
        var cells = new List<string>();
        // m outer, n inner, so the string lists cells by m and then by n; a cell of 0 is empty.
        for (int m = from; m <= to; m++)
            for (int n = from; n <= to; n++)
                if (scene.cell(m, n) != 0)
                    cells.Add(m + "," + n + "=" + scene.cell(m, n));
        return string.Join(" ", cells);
    }

    protected static void assertNineOnEvenCells(Scene scene)
    {
        // Exactly nine cubes on the board, one on each of the nine cells whose m and n are both
        // even.
        Assert.Equal(9, board(scene).Split(' ').Length);
        for (int m = 2; m <= 6; m += 2)
            for (int n = 2; n <= 6; n += 2)
                Assert.NotEqual(0, scene.cell(m, n));
    }
}
