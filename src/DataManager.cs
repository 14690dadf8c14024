/*
 * Keeps the game's lasting state in PlayerPrefs: score, level, steps left, best combo, item
 * counts, shown-once flags and the board's cubes as JSON. Awake publishes the component as the
 * static instance that the labels, FontsManager and the scene use. Each getter reads the store
 * again, so a value set by one caller is seen by the next. The level target is computed from the
 * level, and isLevelPassed both tests the score and advances the level.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class DataManager : MonoBehaviour
{
    public static DataManager instance;

    public class CubeRecord
    {
        public string key_cube;
        public string value_cube_tag;
    }

    void Awake()
    {
        instance = this;
    }

    //"1" two colours, "2" the default, "3" groups of three
    public string getNanDu()
    {
        return PlayerPrefs.GetString("NanDu", "2");
    }

    public string getHelpShowed()
    {
        // Flags are kept as the strings "true" and "false", defaulting to "false".
        return PlayerPrefs.GetString("HelpShowed", "false");
    }

    public void setHelpShowed(string value)
    {
        PlayerPrefs.SetString("HelpShowed", value);
    }

    public string get512Showed()
    {
        return PlayerPrefs.GetString("512Showed", "false");
    }

    public void set512Showed(string value)
    {
        PlayerPrefs.SetString("512Showed", value);
    }

    public string get1024Showed()
    {
        return PlayerPrefs.GetString("1024Showed", "false");
    }

    public void set1024Showed(string value)
    {
        PlayerPrefs.SetString("1024Showed", value);
    }

    public int getNowScore()
    {
        return PlayerPrefs.GetInt("NowScore", 0);
    }

    public void setNowScore(int score)
    {
        PlayerPrefs.SetInt("NowScore", score);
    }

    public int level_get()
    {
        return PlayerPrefs.GetInt("Level", 1);
    }

    public void level_set(int level)
    {
        PlayerPrefs.SetInt("Level", level);
    }

    public int getStepLeft()
    {
        return PlayerPrefs.GetInt("StepLeft", 0);
    }

    public void setStepLeft(int step)
    {
        PlayerPrefs.SetInt("StepLeft", step);
    }

    public int getBestCombo()
    {
        return PlayerPrefs.GetInt("BestCombo", 0);
    }

    public void BestComboChangeOrNot(int round)
    {
        // Only ever raises the stored value: a combo of 5 replaces a best of 3, but a combo of 2
        // leaves it.
        if (round > getBestCombo())
            PlayerPrefs.SetInt("BestCombo", round);
    }

    public int getTarget()
    {
        // Computed rather than stored: level 3 needs 3000.
        return level_get() * 1000;
    }

    public bool isLevelPassed()
    {
        // Passing also advances the level. With score 2500 at level 2 this returns true and makes
        // level 3, and a second call then needs 3000.
        if (getNowScore() < getTarget())
            return false;

        level_set(level_get() + 1);
        return true;
    }

    public int getItemNum01()
    {
        // Each item count defaults to 3 when none is saved.
        return PlayerPrefs.GetInt("Item01", 3);
    }

    public int getItemNum02()
    {
        return PlayerPrefs.GetInt("Item02", 3);
    }

    public int getItemNum03()
    {
        return PlayerPrefs.GetInt("Item03", 3);
    }

    public void item01_used()
    {
        // Takes one from the stored count, starting from 3 if none is saved.
        PlayerPrefs.SetInt("Item01", getItemNum01() - 1);
    }

    public void item02_used()
    {
        PlayerPrefs.SetInt("Item02", getItemNum02() - 1);
    }

    public void item03_used()
    {
        PlayerPrefs.SetInt("Item03", getItemNum03() - 1);
    }

    public void reset_allitem_reword()
    {
        PlayerPrefs.SetInt("Item01", 3);
        PlayerPrefs.SetInt("Item02", 3);
        PlayerPrefs.SetInt("Item03", 3);
    }

    public void AddAAchieve(int n)
    {
        // n 5 sets Achieve5 to "true".
        PlayerPrefs.SetString("Achieve" + n, "true");
    }

    public void CubeToStringJson(List<GameObject> cubes)
    {
        var records = new List<CubeRecord>();
        foreach (var cube in cubes)
        {
            records.Add(new CubeRecord { key_cube = cube.name, value_cube_tag = cube.tag });
        }
        // Replaces the whole saved board with each cube's name and tag as one JSON array.
        PlayerPrefs.SetString("Cubes", JsonMapper.ToJson(records));
    }

    public List<CubeRecord> StringToCubeJson()
    {
        string json = PlayerPrefs.GetString("Cubes", "");
        // With no saved board this returns an empty list instead of parsing an empty string.
        if (json == "")
            return new List<CubeRecord>();
        return JsonMapper.ToObject<List<CubeRecord>>(json);
    }
}
