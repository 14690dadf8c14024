/*
 * Runs a 7×7 merge board in Unity. Cubes are children of MaxtixItemsObj and are found only by
 * their GameObject name, which encodes grid coordinates; their tag encodes a power-of-two value. A
 * swipe locks input, slides each line, feeds one spare cube from the outer ring (coordinates -1
 * and 9) into any line with a gap, and starts clearTheSameColorCubes. That coroutine repeatedly
 * flood-fills equal-tag groups, doubles one member, removes the rest and compacts through
 * fixtheMarix until no group is left; only then is swipe input unlocked, the board saved through
 * DataManager and the board refilled or ended. Tween callbacks do the renames and destroys, so the
 * fixed coroutine waits must stay longer than the tween durations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using LitJson;

using System;

public class CubeMatrixController : MonoBehaviour
{
    /// <summary>
    /// Prefabs indexed by value rank: the tagged creatAcubeAt maps nodetype_2 to index 0, doubling
    /// up to nodetype_131072 at index 16, so every tag needs that many entries; random spawns use
    /// only indices 0–3.
    /// </summary>
    public GameObject[] mNodeTypeList;
    public GameObject mNodeBase;

    /// <summary>
    /// Grid spacing in world units: cell m sits at (m - 4) * 0.45, so cell 4 is at 0, cells 1 and 7
    /// at ±1.35 and the spare ring cells -1 and 9 at ±2.25.
    /// </summary>
    float movestep = 0.45f;
    /// <summary>
    /// Tween durations in seconds for spawning, moving and removing cubes; all are 0.1 so they
    /// finish before the coroutine waits derived from waittime.
    /// </summary>
    float creattime = 0.1f;
    float movetime = 0.1f;
    float removetime = 0.1f;
    /// <summary>
    /// clearTheSameColorCubes waits the full 0.25 s and fixtheMarix half of it (0.125 s), both
    /// longer than the 0.1 s tweens, so tween-callback renames and destroys have happened before
    /// the board is scanned again.
    /// </summary>
    float waittime = 0.25f;

    /// <summary>
    /// Step counter value copied into GameController.instance.m_step when a new game starts.
    /// </summary>
    int gameInitStep;

    /// <summary>
    /// Minimum connected group size that clears; Start sets it to 3 on difficulty "3" and to 2
    /// otherwise.
    /// </summary>
    int gameRemovedType = 2;

    public lblManager m_lblManager;
    public FontsManager m_fontsManager;

    public GameObject gameoverLayer;
    public GameObject levelpassedLayer;
    public GameObject levelpassedLayer2;
    public GameObject pauseLayer;

    public GameObject BombLayer;
    public GameObject BrushLayer;
    public GameObject ShopLayer;
    public GameObject AchievementsLayer;
    public GameObject RewardLayer;
    public GameObject GetRewardLayer;
    public GameObject HowToPlayLayer;

    public GameObject btnItem01;
    public GameObject btnItem02;
    public GameObject btnItem03;

    public GameObject btnReward;
    public GameObject btnAchievements;

    /// <summary>
    /// Index of the "Cube" layer, set in Start and shifted into a mask (1 &lt;&lt; layerInt) so
    /// item-mode raycasts hit only cubes.
    /// </summary>
    int layerInt;
    /// <summary>
    /// Taken from m_lblManager.lblTips in Start; it must be set before initGame, which writes the
    /// opening tip.
    /// </summary>
    lblTipsController mtipscontroller;


    public enum swipeDirc
    {
        swipeUp,
        swipeDown,
        swipeLeft,
        swipeRight
    }

    /// <summary>
    /// Input mode: gameType01 leaves the board to swipes, while gameType02 and gameType03 make
    /// Update treat the next click as the target of item 2 (3×3 removal) or item 3 (single
    /// removal).
    /// </summary>
    public enum gameType
    {
        gameType01,
        gameType02,
        gameType03,
    }

    public enum brushType
    {
        brushType01,
        brushType02,
        brushType03,
        brushType04
    }

    /// <summary>
    /// Last swipe direction; fixtheMarix reads it, so every compaction in a merge chain packs cubes
    /// the way the player swiped.
    /// </summary>
    public swipeDirc mSwipeDirc = new swipeDirc();
    public gameType mgameType = new gameType();
    public brushType mbrushType = new brushType();

    /// <summary>
    /// Parent of every cube; all lookups search its children by name, so cubes must stay parented
    /// here.
    /// </summary>
    public GameObject MaxtixItemsObj;

    /// <summary>
    /// Scratch list filled by the recursive getSameColorNeighborCube; it also serves as the visited
    /// set of that flood fill, and clearTheSameColorCubes clears it before each start cell.
    /// </summary>
    List<GameObject> SameColorNeighborCubeList = new List<GameObject>();

    static Dictionary<string, int> bk;

    /// <summary>
    /// Spawns a random low-value cube at grid cell (m, n) from the first four prefabs, or the first
    /// two on difficulty "1", i.e. the prefabs the tagged overload uses for values 2–16 (or 2–4).
    /// </summary>
    public GameObject creatAcubeAt(int m, int n)
    {
        int typeCount = 4;
        if (DataManager.instance.getNanDu() == "1")
            typeCount = 2;
        // Random.Range with ints excludes the upper bound, so typeCount 4 yields indices 0–3.
        var obj = mNodeTypeList[UnityEngine.Random.Range(0, typeCount)];//cube type
        // The prefab itself is renamed before cloning; Unity names the clone after it with
        // "(Clone)" appended, e.g. "cube_(_3_5_)(Clone)", the exact string isHaveCubeAt looks up.
        // Splitting that on '_' gives "3" at index 2 and "5" at index 3, which every parser here
        // relies on, and "-1" parses as a negative number.
        obj.name = "cube_(_" + m.ToString() + "_" + n.ToString() + "_)";//cube Name

        // Shifts so cell 4 is the board centre; cell 1 lands at -1.35 and spare cell 9 at 2.25.
        m = m - 4;
        n = n - 4;
        var pos = new Vector2(m * movestep, n * movestep);
        var newObj = Instantiate(obj, pos, Quaternion.identity);
        // SetParent keeps the world position given to Instantiate, matching moveTo, which tweens
        // the world position.
        newObj.transform.SetParent(MaxtixItemsObj.transform);
        // Starts at a tenth of full size and grows to 1 over creattime for the pop-in effect.
        newObj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        HOTween.To(
            newObj.transform,             // Target of the animation
            creattime,                        // Duration of the animation
            new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).
            Ease(EaseType.EaseInBack));
        return newObj;
    }

    /// <summary>
    /// Spawns the cube for a given value tag, mapping the tag to its prefab index (nodetype_2 → 0,
    /// each doubling one index higher up to nodetype_131072 → 16).
    /// </summary>
    public GameObject creatAcubeAt(int m, int n, string tagColor)
    {
        int typeIndex = 0;

        switch (tagColor)
        {
            case "nodetype_2":
                typeIndex = 0;
                break;

            case "nodetype_4":
                typeIndex = 1;
                break;

            case "nodetype_8":
                typeIndex = 2;
                break;

            case "nodetype_16":
                typeIndex = 3;
                break;

            case "nodetype_32":
                typeIndex = 4;
                break;

            case "nodetype_64":
                typeIndex = 5;
                break;

            case "nodetype_128":
                typeIndex = 6;
                break;

            case "nodetype_256":
                typeIndex = 7;
                break;

            case "nodetype_512":
                typeIndex = 8;
                break;

            case "nodetype_1024":
                typeIndex = 9;
                break;

            case "nodetype_2048":
                typeIndex = 10;
                break;

            case "nodetype_4096":
                typeIndex = 11;
                break;

            case "nodetype_8192":
                typeIndex = 12;
                break;

            case "nodetype_16384":
                typeIndex = 13;
                break;

            case "nodetype_32768":
                typeIndex = 14;
                break;

            case "nodetype_65536":
                typeIndex = 15;
                break;

            case "nodetype_131072":
                typeIndex = 16;
                break;

            // Any other tag, including doubled values above 131072, falls back to the highest
            // prefab.
            default:
                typeIndex = 16;
                break;
        }

        var obj = mNodeTypeList[typeIndex];//cube type
        obj.name = "cube_(_" + m.ToString() + "_" + n.ToString() + "_)";//cube Name

        m = m - 4;
        n = n - 4;
        var pos = new Vector2(m * movestep, n * movestep);
        var newObj = Instantiate(obj, pos, Quaternion.identity);
        newObj.transform.SetParent(MaxtixItemsObj.transform);
        newObj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        HOTween.To(
            newObj.transform,             // Target of the animation
            creattime,                        // Duration of the animation
            new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).
            Ease(EaseType.EaseInBack));

        return newObj;
    }

    /// <summary>
    /// Rebuilds a saved board: each entry's key_cube is split like a cube name (coordinates at
    /// indices 2 and 3) and its value_cube_tag picks the prefab; the save was handed every child,
    /// so spare-ring cubes come back too.
    /// </summary>
    public void creatFromSavedJson()
    {
        int size = DataManager.instance.StringToCubeJson().Count;
        for (int i = 0; i < size; i++)
        {
            string m = DataManager.instance.StringToCubeJson()[i].key_cube.Split('_')[2];
            string n = DataManager.instance.StringToCubeJson()[i].key_cube.Split('_')[3];
            creatAcubeAt(int.Parse(m), int.Parse(n), DataManager.instance.StringToCubeJson()[i].value_cube_tag);
        }

        m_fontsManager.update_lblScore();

        // Restores the step counter stored with the board by setStepLeft.
        GameController.instance.m_step = DataManager.instance.getStepLeft();
    }

    /// <summary>
    /// Seeds the nine cells where both coordinates are even (2, 4, 6 each way), a 3×3 pattern with
    /// a gap between cubes; used for a new game and whenever the interior empties.
    /// </summary>
    private void creat9cubes()
    {
        for (int m = 1; m <= 7; m++)
        {
            for (int n = 1; n <= 7; n++)
            {
                if (((m % 2 == 0) && (n % 2 == 0)))
                {
                    var newObj = creatAcubeAt(m, n);
                    newObj.transform.SetParent(MaxtixItemsObj.transform);
                }
            }
        }
    }

    /// <summary>
    /// Starts removal tweens for every interior cell 1–7; the spare ring is left alone.
    /// </summary>
    private void clearAllCubes()
    {
        for (int m = 1; m <= 7; m++)
            for (int n = 1; n <= 7; n++)
            {
                removeCubeAt(m, n);
            }
    }

    /// <summary>
    /// Starts a fresh game: seeds nine cubes, zeroes the score, sets level 1, resets the step
    /// counter, then builds the spare ring.
    /// </summary>
    public void creatFromNewGame()
    {
        creat9cubes();

        DataManager.instance.setNowScore(0);

        m_fontsManager.update_lblScore();

        DataManager.instance.level_set(1);

        GameController.instance.m_step = gameInitStep;

        //填满外面一圈
        for (int i = 1; i < 8; i++)
        {
            // The ring holds one spare per row and column just outside the board at -1 or 9 (28 in
            // all, no corners); each swipe slides a spare in from the side opposite the swipe and
            // spawns a replacement.
            var newObj = creatAcubeAt(i , 9);
            newObj.transform.SetParent(MaxtixItemsObj.transform);
        }
        for (int i = 1; i < 8; i++)
        {
            var newObj = creatAcubeAt (i , -1);
            newObj.transform.SetParent(MaxtixItemsObj.transform);
        }
        for (int i = 1; i < 8; i++)
        {
            var newObj = creatAcubeAt (-1 , i);
            newObj.transform.SetParent(MaxtixItemsObj.transform);
        }
        for (int i = 1; i < 8; i++)
        {
            var newObj = creatAcubeAt (9 , i);
            newObj.transform.SetParent(MaxtixItemsObj.transform);
        }
    }

    /// <summary>
    /// Chooses a fresh or saved board through GameController, calling reset_allitem_reword only for
    /// new games, then refreshes every label and the tip.
    /// </summary>
    void initGame()
    {
        //ADMOB预加载
        admobIOSController.instance.LoadInterstitial();

        if (GameController.instance.isGameStartWithNewGame())
        {
            creatFromNewGame();
            DataManager.instance.reset_allitem_reword();
        }
        else
        {
            creatFromSavedJson();
        }

        m_lblManager.updatelblBestTips();

        m_lblManager.updateStep();
        m_lblManager.updateLevel();
        m_lblManager.updateTarget();
        m_lblManager.update_lbltxtitem01();
        m_lblManager.update_lbltxtitem02();
        m_lblManager.update_lbltxtitem03();
        m_lblManager.setCombo();
        m_lblManager.setlblAddScore(0);
        mtipscontroller.setText(mtipscontroller.basicControl);
    }

    /// <summary>
    /// Ignored while movement is locked or a blocking layer is open; otherwise the angle picks a
    /// direction, movement is locked and the slide runs. The lock is released at the end of the
    /// merge chain in clearTheSameColorCubes.
    /// </summary>
    void OnSwipe(SwipeGesture gesture)
    {
        if (GameController.instance.isLocked() || levelpassedLayer.activeSelf || levelpassedLayer2.activeSelf || gameoverLayer.activeSelf || ShopLayer.activeSelf || BombLayer.activeSelf)
        {
            SoundManager.instance.effect_swipeSourceDisable();
            return;
        }

        // Atan2 in degrees gives -180..180 with 0 to the right and 90 up; the four sectors are
        // centred on the axes, e.g. a drag of (1, 2) gives about 63.4° and counts as up.
        float gestureAngle = Mathf.Atan2(gesture.Move.normalized.y, gesture.Move.normalized.x) * Mathf.Rad2Deg;

        // Left needs two branches because the sector wraps around ±180°.
        if ((gestureAngle > -180f) && (gestureAngle <= -135f))
        {
            mSwipeDirc = swipeDirc.swipeLeft;
            GameController.instance.movingLock();
            OnSwipeLeft();
        }
        else if ((gestureAngle > -135f) && (gestureAngle <= -45f))
        {
            mSwipeDirc = swipeDirc.swipeDown;
            GameController.instance.movingLock();
            OnSwipeDown();
        }
        else if ((gestureAngle > -45f) && (gestureAngle <= 45f))
        {
            mSwipeDirc = swipeDirc.swipeRight;
            GameController.instance.movingLock();
            OnSwipeRight();
        }
        else if ((gestureAngle > 45f) && (gestureAngle <= 135f))
        {
            mSwipeDirc = swipeDirc.swipeUp;
            GameController.instance.movingLock();
            OnSwipeUp();
        }
        else if ((gestureAngle > 135f) && (gestureAngle <= 180f))
        {
            mSwipeDirc = swipeDirc.swipeLeft;
            GameController.instance.movingLock();
            OnSwipeLeft();
        }

        // Counts each accepted swipe; the total is saved by setStepLeft when the chain ends.
        GameController.instance.m_step++;
        m_lblManager.updateStep();

        SoundManager.instance.effect_swipeSource();
    }

    /// <summary>
    /// Finds a cube by name under MaxtixItemsObj; names change only when a move tween completes, so
    /// for 0.1 s after moveTo a cube is still found at its old cell.
    /// </summary>
    bool isHaveCubeAt(int m, int n)
    {
        var cubeTransform = MaxtixItemsObj.transform.Find("cube_(_" + m.ToString() + "_" + n.ToString() + "_)" + "(Clone)");
        if (cubeTransform == null)
            return false;
        return true;
    }

    /// <summary>
    /// Same name lookup as isHaveCubeAt, returning the object or null; every grid query here goes
    /// through it.
    /// </summary>
    GameObject returnCubeAt(int m, int n)
    {
        if (isHaveCubeAt(m, n))
        {
            return MaxtixItemsObj.transform.Find("cube_(_" + m.ToString() + "_" + n.ToString() + "_)" + "(Clone)").gameObject;
        }
        else
            return null;
    }

    /// <summary>
    /// Shrinks the cube at (m, n) and destroys it in the tween callback, so it stays findable at
    /// that cell for removetime; returns whether a cube was there.
    /// </summary>
    private bool removeCubeAt(int m, int n)
    {
        var obj = returnCubeAt(m, n);
        if (obj != null)
        {
            HOTween.To(
                obj.transform,             // Target of the animation
                removetime,                        // Duration of the animation
                new TweenParms().Prop("localScale", new Vector3(0.1f, 0.1f, 0.1f)).
                Ease(EaseType.EaseInBack).
                Delay(0.0f).
                OnComplete(new TweenDelegate.TweenCallbackWParms(complateRemoveCubeAt), obj));
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// The cube arrives as the first tween parameter.
    /// </summary>
    private void complateRemoveCubeAt(TweenEvent data)
    {
        var newobj = data.parms[0] as GameObject;
        Destroy(newobj);
    }

    /// <summary>
    /// Tweens obj to cell (m, n) and renames it when the tween ends; e.g. moveTo(obj, 3, 7) tweens
    /// to (-0.45, 1.35) and later renames to "cube_(_3_7_)(Clone)". A null obj returns null, so
    /// moving an empty cell's lookup does nothing.
    /// </summary>
    public GameObject moveTo(GameObject obj, int m, int n)
    {
        if (obj == null)
            return null;
        m = m - 4;
        n = n - 4;
        HOTween.To(
            obj.transform,             // Target of the animation
            movetime,                        // Duration of the animation
            new TweenParms().Prop("position", new Vector3(m * movestep, n * movestep, 0.0f)).
            Ease(EaseType.EaseInBack).
            Delay(0.0f).
            OnComplete(new TweenDelegate.TweenCallbackWParms(complateMoveTo), obj, m, n));
        return obj;
    }

    /// <summary>
    /// The rename is what moves the cube in the grid's view, since all lookups go by name.
    /// </summary>
    private void complateMoveTo(TweenEvent data)
    {
        // parms[1] and parms[2] hold the offset coordinates from moveTo, so adding 4 recovers the
        // grid cell; they arrive boxed, hence ToString and Parse.
        var newm = int.Parse(data.parms[1].ToString()) + 4;
        var newn = int.Parse(data.parms[2].ToString()) + 4;

        var newobj = data.parms[0] as GameObject;
        newobj.name = "cube_(_" + newm.ToString() + "_" + newn.ToString() + "_)" + "(Clone)";

    }

    /// <summary>
    /// Up to four orthogonal neighbours that exist; for cells 1–7 these lie in 0–8, so spare-ring
    /// cubes at -1 and 9 never join a group.
    /// </summary>
    List<GameObject> findneighborCube(int m, int n)
    {
        var cubeList = new List<GameObject>();

        var t1 = returnCubeAt(m + 1, n);
        if (t1 != null)
            cubeList.Add(t1);

        var t2 = returnCubeAt(m - 1, n);
        if (t2 != null)
            cubeList.Add(t2);

        var t3 = returnCubeAt(m, n + 1);
        if (t3 != null)
            cubeList.Add(t3);

        var t4 = returnCubeAt(m, n - 1);
        if (t4 != null)
            cubeList.Add(t4);

        return cubeList;
    }

    /// <summary>
    /// Depth-first flood fill over same-tag neighbours, adding each new one to
    /// SameColorNeighborCubeList and recursing from its parsed coordinates. The start cube enters
    /// only when reached back from a neighbour, so a lone cube leaves the list empty, and start A
    /// with neighbour B yields [B, A].
    /// </summary>
    void getSameColorNeighborCube(int m, int n)
    {
        var thisCube = returnCubeAt(m, n);
        if (thisCube == null)
            return;
        else
        {
            foreach (var item in findneighborCube(m, n))
            {
                if (thisCube.tag == item.tag)
                {
                    if (!SameColorNeighborCubeList.Contains(item))
                    {
                        SameColorNeighborCubeList.Add(item);
                        string tag_m = item.name.Split('_')[2];
                        string tag_n = item.name.Split('_')[3];
                        getSameColorNeighborCube(int.Parse(tag_m), int.Parse(tag_n));
                    }
                }
            }
        }
    }


    /// <summary>
    /// Compaction step of a merge chain: after 0.125 s, once the 0.1 s removal tweens have
    /// destroyed their cubes, every line is packed toward mSwipeDirc with the same empty-cell count
    /// as the swipe handlers, but no spare is fed in.
    /// </summary>
    IEnumerator fixtheMarix(List<GameObject> objList)
    {
        yield return new WaitForSeconds(waittime / 2);

        #region SwipeUp
        if (mSwipeDirc == swipeDirc.swipeUp)
        {
            for (int m = 1; m < 8; m++)
            {// col列
                // zero counts empty cells already passed on the side the cubes pack toward, which
                // is exactly how far the next cube must travel.
                int zero = 0;
                for (int n = 7; n > 0; n--)
                {// col行
                    if (isHaveCubeAt(m, n))
                    {
                        if (zero != 0)
                        {
                            moveTo(returnCubeAt(m, n), m, (n + zero));
                        }
                    }
                    else
                    {
                        zero++;
                    }
                }
            }
        }
        #endregion
        #region SwipeDown
        else if (mSwipeDirc == swipeDirc.swipeDown)
        {
            for (int m = 1; m < 8; m++)
            {// col列
                int zero = 0;
                for (int n = 1; n < 8; n++)
                {// col行
                    if (isHaveCubeAt(m, n))
                    {
                        if (zero != 0)
                        {
                            moveTo(returnCubeAt(m, n), m, n - zero);
                        }
                    }
                    else
                    {
                        zero++;
                    }
                }
            }
        }
        #endregion
        #region SwipeLeft
        else if (mSwipeDirc == swipeDirc.swipeLeft)
        {
            for (int n = 1; n < 8; n++)
            {// col行
                int zero = 0;
                for (int m = 1; m < 8; m++)
                {// col列
                    if (isHaveCubeAt(m, n))
                    {
                        if (zero != 0)
                        {
                            moveTo(returnCubeAt(m, n), m - zero, n);
                        }
                    }
                    else
                    {
                        zero++;
                    }
                }
            }
        }
        #endregion
        #region SwipeRight
        else if (mSwipeDirc == swipeDirc.swipeRight)
        {
            for (int n = 1; n < 8; n++)
            {// col行
                int zero = 0;
                for (int m = 7; m > 0; m--)
                {// col列
                    if (isHaveCubeAt(m, n))
                    {
                        if (zero != 0)
                        {
                            moveTo(returnCubeAt(m, n), m + zero, n);
                        }
                    }
                    else
                    {
                        zero++;
                    }
                }
            }
        }
        #endregion
    }


    /// <summary>
    /// After 0.25 s every interior cell is flood-filled; a group of at least gameRemovedType cubes
    /// scores each member, upgrades its middle member and removes the rest. If any group cleared,
    /// the combo rises and compaction plus another pass are scheduled; otherwise the chain ends.
    /// </summary>
    IEnumerator clearTheSameColorCubes()
    {
        yield return new WaitForSeconds(waittime);

        bool bNeed = false;
        var totle = 0;
        // Removals and upgrades only take effect after their tweens, so a group is found again
        // from each of its cells in the same pass; this list keeps it from being scored or changed
        // twice.
        var SameColorNeighborCubeDone = new List<GameObject>();

        for (int m = 1; m < 8; m++)//col列
        {
            for (int n = 1; n < 8; n++)//col行
            {
                // Cleared so each fill starts with nothing visited.
                SameColorNeighborCubeList.Clear();
                //这个遍的index为单位找相邻的Cube
                getSameColorNeighborCube(m, n);

                if (SameColorNeighborCubeList.Count >= gameRemovedType)
                {
                    bNeed = true;
                    foreach (var item in SameColorNeighborCubeList)
                    {
                        if (SameColorNeighborCubeDone.Contains(item))
                            continue;

                        //记分
                        int matchItemValue = int.Parse(item.tag.Split('_')[1]);
                        m_fontsManager.addScore(matchItemValue, item);

                        //移动、合并音效随着前面的合并次数变化，0表示本次消除得事无前面的消除组合得连击，随着循环！！！
                        SoundManager.instance.effect_mergeSource(GameController.instance.m_round);

                        string tag_m = item.name.Split('_')[2];
                        string tag_n = item.name.Split('_')[3];

                        // The member at the list's middle index keeps its cell and doubles; with
                        // [B, A] that is A at index 1, so each group leaves one upgraded cube.
                        if (returnMiddleObjInList(SameColorNeighborCubeList) != item)
                        {
                            removeCubeAt(int.Parse(tag_m), int.Parse(tag_n));
                        }
                        else
                        {
                            upGradeCubeAt(int.Parse(tag_m), int.Parse(tag_n));
                        }

                        SameColorNeighborCubeDone.Add(item);

                        totle = totle + matchItemValue;
                    }

                    m_lblManager.setlblAddScore(totle);


                }
            }//n
        }//m
        //需要移动 具有之后得循环！！！
        if (bNeed)
        {
            // m_round counts the passes of this chain; it drives the merge sound and combo label.
            GameController.instance.m_round ++;
            m_lblManager.setCombo();
            // Both coroutines start now: compaction runs at 0.125 s and its 0.1 s move tweens
            // rename cubes before the next pass at 0.25 s.
            StartCoroutine(fixtheMarix(SameColorNeighborCubeList));
            StartCoroutine(clearTheSameColorCubes());
        }
        else
        {
            // Chain end: unlock, record best combo and achievements, reset the combo, save the
            // board and step count.
            GameController.instance.movingUnlock();
            DataManager.instance.BestComboChangeOrNot(GameController.instance.m_round);
            appstoreChengjiuUpload();
            GameController.instance.m_round = 0;
            DataManager.instance.CubeToStringJson(findAllChildren());
            DataManager.instance.setStepLeft(GameController.instance.m_step);

            // An empty interior gets a fresh nine-cube pattern; a board with all 49 interior cells
            // filled ends the game.
            if (checkIsEmptyCube())
            {
                creat9cubes();
            }
            if (checkIsFullCube())
            {
                Debug.Log("Game Over");
                gameover();
            }
        }

    }

    /// <summary>
    /// Starts the upgrade of the cube at (m, n) by shrinking it; on completion the overload below
    /// gets the cube, its value and its grid coordinates.
    /// </summary>
    void upGradeCubeAt(int m, int n)
    {
        var thisCube = returnCubeAt(m, n);
        // The value is read from the tag, e.g. "nodetype_32" → 32, so the callback can create the
        // doubled cube after this one is destroyed.
        int current = int.Parse(thisCube.tag.Split('_')[1]);
        if (thisCube != null)
        {
            HOTween.To(
                thisCube.transform,             // Target of the animation
                removetime,                        // Duration of the animation
                new TweenParms().Prop("localScale", new Vector3(0.1f, 0.1f, 0.1f)).
                Ease(EaseType.EaseInBack).
                Delay(0.0f).
                OnComplete(new TweenDelegate.TweenCallbackWParms(upGradeCubeAt), thisCube, current, m, n));
        }
    }

    /// <summary>
    /// Replaces the shrunk cube with one of double value at the same cell, e.g. 8 → "nodetype_16"
    /// at prefab index 3, then reports the new value.
    /// </summary>
    private void upGradeCubeAt(TweenEvent data)
    {
        var newobj = data.parms[0] as GameObject;
        Destroy(newobj);

        int oldValue = int.Parse(data.parms[1].ToString());
        int newm = int.Parse(data.parms[2].ToString());
        int newn = int.Parse(data.parms[3].ToString());

        int newValue = oldValue * 2;

        creatAcubeAt(newm, newn, "nodetype_" + newValue);
        NoticeRecord(newValue);
    }

    /// <summary>
    /// Milestones for a newly made value: 512 and 1024 request an ad and log an event once, guarded
    /// by persisted flags. 2048 through 65536 record achievements 1–6, with 65536 also showing the
    /// level-passed layer, and 131072 shows the second layer with the difficulty text. Every 2048+
    /// milestone logs and requests an ad each time; other values return early.
    /// </summary>
    void NoticeRecord(int c_whichCube)
    {
        if (c_whichCube == 512)
        {
            // The flag is the string "true"; once stored, later 512s do nothing here.
            if (DataManager.instance.get512Showed() != "true")
            {
                DataManager.instance.set512Showed("true");
                AndroidController.instance.req_inter_ad_2();
                Umeng.Analytics.Event(c_whichCube.ToString());
            }
        }
        else if (c_whichCube == 1024)
        {
            if (DataManager.instance.get1024Showed() != "true")
            {
                DataManager.instance.set1024Showed("true");
                AndroidController.instance.req_inter_ad_2();
                Umeng.Analytics.Event(c_whichCube.ToString());
            }
        } 
        else 
        {
            var basicValue = 2048;

            if (c_whichCube == basicValue)
            {
                DataManager.instance.AddAAchieve(1);
            }
            else if (c_whichCube == basicValue * 2)
            {
                DataManager.instance.AddAAchieve(2);
            }
            else if (c_whichCube == basicValue * 4)
            {
                DataManager.instance.AddAAchieve(3);
            }
            else if (c_whichCube == basicValue * 8)
            {
                DataManager.instance.AddAAchieve(4);
            }
            else if (c_whichCube == basicValue * 16)
            {
                DataManager.instance.AddAAchieve(5);
            }
            else if (c_whichCube == basicValue * 32)
            {
                DataManager.instance.AddAAchieve(6);
                levelpassedLayer.SetActive(true);
            }
            else if (c_whichCube == basicValue * 64)
            {
                levelpassedLayer2.SetActive(true);
                levelpassedLayer2.transform.Find("lblTargetvalue").GetComponent<Text>().text = DataManager.instance.getNanDu();
            }
            else
                return;

            Umeng.Analytics.Event(c_whichCube.ToString());
            AndroidController.instance.req_inter_ad_2();
        }
    }

    /// <summary>
    /// Count / 2 takes the centre of odd lists (5 → index 2) and the upper middle of even ones (4 →
    /// index 2); callers pass at least gameRemovedType items, so the list is never empty here.
    /// </summary>
    GameObject returnMiddleObjInList(List<GameObject> c_list)
    {
        int middle = c_list.Count / 2;
        return c_list[middle];
    }

    /// <summary>
    /// Refreshes level and target labels and shows the pass screen when DataManager reports the
    /// level passed.
    /// </summary>
    public void levelCheckTime()
    {
        if (DataManager.instance.isLevelPassed())
        {
            m_lblManager.updateLevel();
            m_lblManager.updateTarget();
            levelPassed();
        }
    }


    /// <summary>
    /// Per column m, scans from row 7 down, moving each cube up by the empty cells above it. Cubes
    /// at rows 2 and 5: row 5 meets zero 2 and goes to 7, row 2 meets zero 4 and goes to 6; final
    /// zero is 5, so the bottom spare slides to row 5 just below them and a new spare spawns at -1.
    /// </summary>
    void OnSwipeUp()
    {
        for (int m = 1; m < 8; m++)
        {
            int zero = 0;
            // Becomes true once the column holds any cube; a full column ends with zero 0 and
            // receives nothing.
            bool bNeedNewCube = false;
            for (int n = 7; n > 0; n--)
            {
                if (isHaveCubeAt(m, n))
                {
                    bNeedNewCube = true;
                    if (zero != 0)
                    {
                        moveTo(returnCubeAt(m, n), m, (n+zero));
                    }
                }
                else
                {
                    zero++;
                }
            }
            // In an empty column the spare crosses the whole board to ring cell 9, replacing the
            // spare there, and a new one spawns at -1, so the interior of that column stays empty.
            if (!bNeedNewCube)
            {
                removeCubeAt(m, 9);
                moveTo(returnCubeAt(m, -1), m, 9);

                var newObj = creatAcubeAt(m, -1);
                newObj.transform.SetParent(MaxtixItemsObj.transform);

            }
            else if (zero >= 1)
            {
                moveTo(returnCubeAt(m, -1), m, zero);

                var newObj = creatAcubeAt(m, -1);
                newObj.transform.SetParent(MaxtixItemsObj.transform);
            }
        }

        StartCoroutine(clearTheSameColorCubes());
    }

    /// <summary>
    /// Mirror of swipe up: scans from row 1 and moves cubes down by zero; the top spare lands at 8
    /// - zero, e.g. cubes at rows 2 and 5 pack to 1 and 2 and the spare goes to 3.
    /// </summary>
    void OnSwipeDown()
    {
        for (int m = 1; m < 8; m++)
        {
            int zero = 0;
            bool bNeedNewCube = false;
            for (int n = 1; n < 8; n++)
            {
                if (isHaveCubeAt(m, n))
                {
                    bNeedNewCube = true;
                    if (zero != 0)
                    {
                        moveTo(returnCubeAt(m, n), m, n-zero);
                    }
                }
                else
                {
                    zero++;
                }
            }
            if (!bNeedNewCube)
            {
                removeCubeAt(m, -1);
                moveTo(returnCubeAt(m, 9), m, -1);

                var newObj = creatAcubeAt(m, 9);
                newObj.transform.SetParent(MaxtixItemsObj.transform);
            }
            else if (zero >= 1)
            {
                moveTo(returnCubeAt(m, 9), m, 8 - zero);

                var newObj = creatAcubeAt(m, 9);
                newObj.transform.SetParent(MaxtixItemsObj.transform);
            }
        }

        StartCoroutine(clearTheSameColorCubes());
    }

    /// <summary>
    /// Horizontal version where m is the row and n the column, hence lookups at (n, m); cubes pack
    /// toward column 1 and the right spare lands at 8 - zero.
    /// </summary>
    void OnSwipeLeft()
    {
        for (int m = 1; m < 8; m++)
        {
            int zero = 0;
            bool bNeedNewCube = false;
            for (int n = 1; n < 8; n++)
            {
                if (isHaveCubeAt(n, m))
                {
                    bNeedNewCube = true;
                    if (zero != 0)
                    {
                        moveTo(returnCubeAt(n, m), n - zero, m);
                    }
                }
                else
                {
                    zero++;
                }
            }
            if (!bNeedNewCube)
            {
                removeCubeAt(-1, m);
                moveTo(returnCubeAt(9, m), -1, m);

                var newObj = creatAcubeAt(9, m);
                newObj.transform.SetParent(MaxtixItemsObj.transform);
            }
            else if (zero >= 1)
            {
                moveTo(returnCubeAt(9, m), 8 - zero, m);

                var newObj = creatAcubeAt(9, m);
                newObj.transform.SetParent(MaxtixItemsObj.transform);
            }
        }

        StartCoroutine(clearTheSameColorCubes());
    }

    /// <summary>
    /// Packs toward column 7 scanning from 7 down; the left spare lands at column zero, just left
    /// of the packed cubes.
    /// </summary>
    void OnSwipeRight()
    {
        for (int m = 1; m < 8; m++)
        {
            int zero = 0;
            bool bNeedNewCube = false;
            for (int n = 7; n > 0; n--)
            {
                if (isHaveCubeAt(n, m))
                {
                    bNeedNewCube = true;
                    if (zero != 0)
                    {
                        moveTo(returnCubeAt(n, m), (n + zero), m);
                    }
                }
                else
                {
                    zero++;
                }
            }
            if (!bNeedNewCube)
            {
                removeCubeAt(9, m);
                moveTo(returnCubeAt(-1, m), 9, m);

                var newObj = creatAcubeAt((-1), m);
                newObj.transform.SetParent(MaxtixItemsObj.transform);
            }
            else if (zero >= 1)
            {
                moveTo(returnCubeAt(-1, m), zero, m);

                var newObj = creatAcubeAt((-1), m);
                newObj.transform.SetParent(MaxtixItemsObj.transform);
            }
        }

        StartCoroutine(clearTheSameColorCubes());
    }


    /// <summary>
    /// Difficulty sets the group size, a first run shows help with movement locked, the modes reset
    /// and the layer and tip controller are cached; initGame runs last because it uses
    /// mtipscontroller.
    /// </summary>
    void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            ShowBtnReward();
        }

        if (DataManager.instance.getNanDu() == "3")
            gameRemovedType = 3;
        else
            gameRemovedType = 2;


        // The help layer opens with movement locked; this method does not release the lock.
        if (DataManager.instance.getHelpShowed() == "false")
        {
            GameController.instance.movingLock();
            HowToPlayLayer.SetActive(true);
            DataManager.instance.setHelpShowed("true");
        }

        mgameType = gameType.gameType01;
        mbrushType = brushType.brushType01;

        layerInt = LayerMask.NameToLayer("Cube");

        mtipscontroller = m_lblManager.lblTips.GetComponent<lblTipsController>();

        initGame();
    }

    /// <summary>
    /// Enables the reward button only when the Android controller allows it; the lookup path must
    /// match the scene hierarchy.
    /// </summary>
    public void ShowBtnReward()
    {
        if (AndroidController.instance.isShowBtnReward)
            GameObject.Find("Canvas/ButtonGroup").transform.Find("btnReward").gameObject.SetActive(true);
    }


    /// <summary>
    /// Handles the target click while item mode 02 or 03 is armed; in gameType01 nothing happens
    /// here.
    /// </summary>
    void Update()
    {
        if (mgameType == gameType.gameType02)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // 3D raycast up to 20 units against only the Cube layer; on a miss hit keeps its
                // default, so hit.collider is null and the else branch ends the mode.
                Physics.Raycast(ray, out hit, 20.0f, 1 << layerInt);
                if (hit.collider && hit.collider.GetComponent<BoxCollider>())
                {
                    var trObj = hit.transform.gameObject;
                    string tag_m = trObj.name.Split('_')[2];
                    string tag_n = trObj.name.Split('_')[3];
                    int m = int.Parse(tag_m);
                    int n = int.Parse(tag_n);
                    // A click on a spare returns before the mode changes, so the item stays armed
                    // and movement stays locked for another click.
                    if(m == (-1) || m == 9 || n == (-1) || n == 9)
                    	return;
                    
                    item02effect(m, n);    

                    SoundManager.instance.effect_mergeSource(GameController.instance.m_round);

                    mgameType = gameType.gameType01;
                    GameController.instance.movingUnlock();

                }//if hit
                else
                {
                    mgameType = gameType.gameType01;
                    GameController.instance.movingUnlock();
                }
                // Any handled click, hit or miss, clears the button's selected look.
                btnItem02.GetComponent<btnController>().StopSelectedState();

            }
        }	//02
        else if (mgameType == gameType.gameType03)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                Physics.Raycast(ray, out hit, 20.0f, 1 << layerInt);
                if (hit.collider && hit.collider.GetComponent<BoxCollider>())
                {
                    var trObj = hit.transform.gameObject;
                    string tag_m = trObj.name.Split('_')[2];
                    string tag_n = trObj.name.Split('_')[3];
                    int m = int.Parse(tag_m);
                    int n = int.Parse(tag_n);
                    if(m == (-1) || m == 9 || n == (-1) || n == 9)
                    	return;
                    item03effect(m, n);

                    SoundManager.instance.effect_mergeSource(GameController.instance.m_round);

                    mgameType = gameType.gameType01;
                    GameController.instance.movingUnlock();
                }//if hit
                else
                {
                    mgameType = gameType.gameType01;
                    GameController.instance.movingUnlock();
                }
                btnItem03.GetComponent<btnController>().StopSelectedState();

            }
        }	//03
    }

    /// <summary>
    /// Every child of MaxtixItemsObj, spares included, in sibling order; used to save the board.
    /// </summary>
    List<GameObject> findAllChildren()
    {
        var count = MaxtixItemsObj.transform.childCount;
        List<GameObject> cubeList = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            cubeList.Add(MaxtixItemsObj.transform.GetChild(i).gameObject);
        }
        return cubeList;
    }

    /// <summary>
    /// True when no child sits in the 1–7 interior; ring children are skipped by their parsed
    /// coordinates.
    /// </summary>
    bool checkIsEmptyCube()
    {
        bool bEmpty = false;

        var count = MaxtixItemsObj.transform.childCount;
        List<GameObject> cubeList = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            string tag_m = MaxtixItemsObj.transform.GetChild(i).gameObject.name.Split('_')[2];
            string tag_n = MaxtixItemsObj.transform.GetChild(i).gameObject.name.Split('_')[3];
            int m = int.Parse(tag_m);
            int n = int.Parse(tag_n);
            if (m == -1 || m == 9 || n == -1 || n == 9)
                continue;
            
            cubeList.Add(MaxtixItemsObj.transform.GetChild(i).gameObject);
        }

        if (cubeList.Count == 0)
            bEmpty = true;

        return bEmpty;
    }

    /// <summary>
    /// True when all 49 (7×7) interior cells hold a cube.
    /// </summary>
    bool checkIsFullCube()
    {
        bool bFull = false;

        var count = MaxtixItemsObj.transform.childCount;
        List<GameObject> cubeList = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            string tag_m = MaxtixItemsObj.transform.GetChild(i).gameObject.name.Split('_')[2];
            string tag_n = MaxtixItemsObj.transform.GetChild(i).gameObject.name.Split('_')[3];
            int m = int.Parse(tag_m);
            int n = int.Parse(tag_n);
            if (m == -1 || m == 9 || n == -1 || n == 9)
                continue;
            cubeList.Add(MaxtixItemsObj.transform.GetChild(i).gameObject);
        }


        if (cubeList.Count == 49)
            bFull = true;

        return bFull;
    }

    /// <summary>
    /// The interstitial is preloaded first; if a level-passed layer is already showing it takes
    /// precedence, otherwise movement locks and the game-over layer opens.
    /// </summary>
    public void gameover()
    {
        admobIOSController.instance.LoadInterstitial();

        if(levelpassedLayer.activeSelf)
            return;
        if(levelpassedLayer2.activeSelf)
            return;
        
        GameController.instance.movingLock();
        gameoverLayer.SetActive(true);
        AndroidController.instance.req_inter_ad_1();
    }

    /// <summary>
    /// Uploads only the highest tier reached by the stored best combo: 3, 5, 7, 9 or 11 and above
    /// map to reword01–05, e.g. a best of 8 uploads reword03 at 100.
    /// </summary>
    void appstoreChengjiuUpload()
    {
        var theBestCombo = DataManager.instance.getBestCombo();
        if(theBestCombo >= 11)
        {
            IOSManager.instance.uploadChengJiu(IOSManager.instance.reword05, 100, null);
        }else if(theBestCombo >= 9)
        {
            IOSManager.instance.uploadChengJiu(IOSManager.instance.reword04, 100, null);
        }else if(theBestCombo >= 7)
        {
            IOSManager.instance.uploadChengJiu(IOSManager.instance.reword03, 100, null);
        }else if(theBestCombo >= 5)
        {
            IOSManager.instance.uploadChengJiu(IOSManager.instance.reword02, 100, null);
        }else if(theBestCombo >= 3)
        {
            IOSManager.instance.uploadChengJiu(IOSManager.instance.reword01, 100, null);
        }
    }


    /// <summary>
    /// Locks movement and shows the pass layer before the lookup, since GameObject.Find sees only
    /// active objects and lblTargetvalue is found by name.
    /// </summary>
    void levelPassed()
    {
        admobIOSController.instance.LoadInterstitial();
        GameController.instance.movingLock();
        levelpassedLayer.SetActive(true);
        m_lblManager.updatelblLevelTips();

        var gameobj = GameObject.Find("lblTargetvalue");
        gameobj.GetComponent<lbltargetValue>().updateValue();

    }

    //buttons
    public void btnitem01callback()
    {
        // With no items left only the item04 tip is shown.
        if (DataManager.instance.getItemNum01() == 0)
        {
            mtipscontroller.setText(mtipscontroller.item04Tips);
            return;
        }

        // Turns every interior cube of value 4, 8 or 16 into a value-2 cube; no merge pass runs
        // afterwards, so new groups clear on the next swipe.
        for (int i = 1; i <= 7; i++)
            for (int j = 1; j <= 7; j++)
            {
                if (isHaveCubeAt(i, j))
                {
                    GameObject cube = returnCubeAt(i, j);
                    if (cube.tag == "nodetype_4" || cube.tag == "nodetype_8" || cube.tag == "nodetype_16")
                    {
                        removeCubeAt(i, j);
                        creatAcubeAt(i, j, "nodetype_2");
                    }
                }
            }

        // Saves the board, shows the tip and consumes one item 1.
        DataManager.instance.CubeToStringJson(findAllChildren());
        mtipscontroller.setText(mtipscontroller.item01Tips);
        DataManager.instance.item01_used();
        m_lblManager.update_lbltxtitem01();
    }

    /// <summary>
    /// Arms item 2: switches to gameType02 and locks swipes until Update handles the next click.
    /// </summary>
    public void btnitem02callback()
    {
        if (DataManager.instance.getItemNum02() == 0)
        {
            mtipscontroller.setText(mtipscontroller.item04Tips);
            return;
        }
        mgameType = gameType.gameType02;
        mtipscontroller.setText(mtipscontroller.item02Tips);

        GameController.instance.movingLock();
    }


    /// <summary>
    /// Removes the clicked cube and up to eight surrounding ones, a 3×3 block clipped to the board;
    /// no compaction runs, so holes stay until a swipe slides cubes into them.
    /// </summary>
    public void item02effect(int m, int n)
    {
        if (!isHaveCubeAt(m, n))
            return;

        removeCubeAt(m, n);
        foreach (var item in findaroundCube(m, n))
        {
            string tag_m = item.name.Split('_')[2];
            string tag_n = item.name.Split('_')[3];

            removeCubeAt(int.Parse(tag_m), int.Parse(tag_n));
        }

        DataManager.instance.CubeToStringJson(findAllChildren());
        DataManager.instance.item02_used();
        m_lblManager.update_lbltxtitem02();
    }

    /// <summary>
    /// The eight cells around (m, n); for interior cells these stay within 0–8, so spares are never
    /// hit.
    /// </summary>
    List<GameObject> findaroundCube(int m, int n)
    {
        var cubeList = new List<GameObject>();

        var t1 = returnCubeAt(m + 1, n + 1);
        if (t1 != null)
            cubeList.Add(t1);

        var t2 = returnCubeAt(m - 1, n - 1);
        if (t2 != null)
            cubeList.Add(t2);

        var t3 = returnCubeAt(m + 1, n - 1);
        if (t3 != null)
            cubeList.Add(t3);

        var t4 = returnCubeAt(m - 1, n + 1);
        if (t4 != null)
            cubeList.Add(t4);

        var t5 = returnCubeAt(m + 1, n);
        if (t5 != null)
            cubeList.Add(t5);

        var t6 = returnCubeAt(m - 1, n);
        if (t6 != null)
            cubeList.Add(t6);

        var t7 = returnCubeAt(m, n + 1);
        if (t7 != null)
            cubeList.Add(t7);

        var t8 = returnCubeAt(m, n - 1);
        if (t8 != null)
            cubeList.Add(t8);

        return cubeList;
    }

    /// <summary>
    /// Arms item 3 the same way, with gameType03.
    /// </summary>
    public void btnitem03callback()
    {
        if (DataManager.instance.getItemNum03() == 0)
        {
            mtipscontroller.setText(mtipscontroller.item04Tips);
            return;
        }
        mgameType = gameType.gameType03;
        mtipscontroller.setText(mtipscontroller.item03Tips);

        GameController.instance.movingLock();
    }

    /// <summary>
    /// Removes only the clicked cube, then saves the board and consumes one item 3.
    /// </summary>
    public void item03effect(int m, int n)
    {
        if (!isHaveCubeAt(m, n))
            return;

        removeCubeAt(m, n);
        DataManager.instance.CubeToStringJson(findAllChildren());
        DataManager.instance.item03_used();
        m_lblManager.update_lbltxtitem03();
    }

}
