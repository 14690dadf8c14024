/*
 * Builds in code the objects a loaded game scene would hold and wires the game's components and
 * labels to them. It then turns text commands into swipes, button presses and taps, and renders
 * the board and labels as text. The constructor empties the scene, registers the Cube layer, and
 * creates the camera, the managers, seventeen cube prefabs and the canvas with its labels, buttons
 * and hidden layers. It then runs a second of frames before the first command, and each later
 * command is also followed by a second of frames. print reads back what the game wrote into the
 * scene: cube objects under MatrixItems, label texts and which layers are open.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

//Unity's part: the game scene's objects, built and wired as loading the scene would, and the input that a
//player's swipes, button presses and taps would give.
public class Scene
{
    /// <summary>
    /// The game's board controller; the constructor fills its prefab list, labels, buttons and
    /// layers, and command and print reach the game through it.
    /// </summary>
    public CubeMatrixController controller;
    public SoundManager sound;

    public Scene(bool newGame)
    {
        // The engine's object and coroutine lists are static, so this clears whatever an earlier
        // Scene left; without it GameObject.Find and Camera.main would meet the old roots first.
        Player.Reset();
        // Must come before the prefabs: NameToLayer looks the name up in this table, so cubes go
        // on layer 8; left unset, it would give -1.
        LayerMask.names[8] = "Cube";

        var camera = new GameObject("Main Camera");
        // The tag lets Camera.main find it; its z of -10 is where tap rays start, so only
        // colliders at z -10 or more can be hit.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        var managers = new GameObject("Managers");
        // AddComponent runs Awake at once, so each manager's static instance is set here; the
        // new-game flag lands after Awake but before Start, which first runs in Player.Run.
        managers.AddComponent<GameController>().m_startWithNewGame = newGame;
        managers.AddComponent<DataManager>();
        managers.AddComponent<admobIOSController>();
        managers.AddComponent<AndroidController>();
        managers.AddComponent<IOSManager>();
        sound = managers.AddComponent<SoundManager>();
        sound.m_swipeSource = managers.AddComponent<AudioSource>();
        sound.m_swipeDisableSource = managers.AddComponent<AudioSource>();
        // Three merge sources, so effect_mergeSource cycles through them as rounds 0, 1, 2, 3 pick
        // sources 0, 1, 2, 0.
        sound.m_mergeSources = new[] { managers.AddComponent<AudioSource>(), managers.AddComponent<AudioSource>(), managers.AddComponent<AudioSource>() };

        var matrix = new GameObject("CubeMatrix");
        controller = matrix.AddComponent<CubeMatrixController>();
        controller.MaxtixItemsObj = new GameObject("MatrixItems");
        var prefabs = new GameObject("Prefabs");
        // Inactive, so raycasts skip the prefabs' colliders and their behaviours get no Start or
        // Update.
        prefabs.SetActive(false);
        // Slot i holds the prefab for value 2 << i: slot 0 is 2, slot 3 is 16, slot 16 is 131072.
        controller.mNodeTypeList = new GameObject[17];
        for (int i = 0; i < 17; i++)
        {
            var cube = child(prefabs, "nodetype_" + (2 << i));
            // The tag repeats the name so cell can read a cube's value back from its tag:
            // nodetype_16 gives 16.
            cube.tag = cube.name;
            cube.layer = LayerMask.NameToLayer("Cube");
            cube.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            controller.mNodeTypeList[i] = cube;
        }

        var canvas = new GameObject("Canvas");
        var labels = controller.m_lblManager = canvas.AddComponent<lblManager>();
        labels.lblBestTips = text(canvas, "lblBestTips");
        labels.lblStep = text(canvas, "lblStep");
        labels.lblLevel = text(canvas, "lblLevel");
        labels.lblTarget = text(canvas, "lblTarget");
        labels.lbltxtitem01 = text(canvas, "lbltxtitem01");
        labels.lbltxtitem02 = text(canvas, "lbltxtitem02");
        labels.lbltxtitem03 = text(canvas, "lbltxtitem03");
        labels.lblCombo = text(canvas, "lblCombo");
        labels.lblAddScore = text(canvas, "lblAddScore");
        // Stored as the object rather than its Text, since lblTipsController sits beside the Text
        // there; print reaches the Text through GetComponent.
        labels.lblTips = text(canvas, "lblTips").gameObject;
        labels.lblTips.AddComponent<lblTipsController>();
        controller.m_fontsManager = canvas.AddComponent<FontsManager>();
        controller.m_fontsManager.lblScore = text(canvas, "lblScore");
        controller.m_fontsManager.m_cubeMatrixController = controller;

        var buttons = child(canvas, "ButtonGroup");
        // Each button gets btnController and a hidden selected child, which command shows before
        // calling the item2 or item3 callback.
        controller.btnItem02 = button(buttons, "btnItem02");
        controller.btnItem03 = button(buttons, "btnItem03");
        child(buttons, "btnReward").SetActive(false);

        controller.gameoverLayer = child(canvas, "gameover");
        controller.levelpassedLayer = child(canvas, "levelpassed");
        // Only levelpassed's target label gets lbltargetValue; the one on levelpassed2 is plain
        // Text, which updateValue never writes.
        text(controller.levelpassedLayer, "lblTargetvalue").gameObject.AddComponent<lbltargetValue>();
        labels.lblLevelTips = text(controller.levelpassedLayer, "lblLevelTips");
        controller.levelpassedLayer2 = child(canvas, "levelpassed2");
        text(controller.levelpassedLayer2, "lblTargetvalue");
        controller.pauseLayer = child(canvas, "pause");
        controller.BombLayer = child(canvas, "Bomb");
        controller.BrushLayer = child(canvas, "Brush");
        controller.ShopLayer = child(canvas, "Shop");
        controller.HowToPlayLayer = child(canvas, "HowToPlay");
        // All eight overlay layers start hidden, so print lists none until one is shown.
        foreach (var layer in layers())
            layer.SetActive(false);

        // Sixty frames, so the Start and first Updates of behaviours on active objects have run
        // before the first print.
        Player.Run(1);
    }

    static GameObject child(GameObject parent, string name)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent.transform);
        return obj;
    }

    static Text text(GameObject parent, string name)
    {
        return child(parent, name).AddComponent<Text>();
    }

    static GameObject button(GameObject parent, string name)
    {
        var obj = child(parent, name);
        obj.AddComponent<btnController>();
        child(obj, "selected").SetActive(false);
        return obj;
    }

    /// <summary>
    /// Fixed order: the constructor hides these, and print lists the open ones in this order.
    /// </summary>
    GameObject[] layers()
    {
        return new[] { controller.gameoverLayer, controller.levelpassedLayer, controller.levelpassedLayer2, controller.pauseLayer,
            controller.BombLayer, controller.BrushLayer, controller.ShopLayer, controller.HowToPlayLayer };
    }

    //runs a command as the player's input, then a second of frames; false when there is no such command
    public bool command(string line)
    {
        // Empty entries are dropped, so extra spaces do no harm and a blank line has no words and
        // falls to default.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int m = 0;
        int n = 0;
        switch (words.Length > 0 ? words[0] : "")
        {
            case "up":
                swipe(0, 1);
                break;
            case "down":
                swipe(0, -1);
                break;
            case "left":
                swipe(-1, 0);
                break;
            case "right":
                swipe(1, 0);
                break;
            case "item1":
                controller.btnitem01callback();
                break;
            case "item2":
                controller.btnItem02.transform.Find("selected").gameObject.SetActive(true);
                controller.btnitem02callback();
                break;
            case "item3":
                controller.btnItem03.transform.Find("selected").gameObject.SetActive(true);
                controller.btnitem03callback();
                break;
            // Taken only with exactly two integer arguments, else default returns false. Grid
            // indices become points 0.45 apart with 4, 4 at the origin: tap 0 8 clicks (-1.8,
            // 1.8).
            case "tap" when words.Length == 3 && int.TryParse(words[1], out m) && int.TryParse(words[2], out n):
                Input.Click(new Vector3((m - 4) * 0.45f, (n - 4) * 0.45f, 0));
                break;
            case "close":
                // Closes each open dialog among these three, unlocking moves once per dialog
                // closed; with none open it still counts as a command.
                foreach (var layer in new[] { controller.HowToPlayLayer, controller.levelpassedLayer, controller.levelpassedLayer2 })
                {
                    if (layer.activeSelf)
                    {
                        layer.SetActive(false);
                        GameController.instance.movingUnlock();
                    }
                }
                break;
            default:
                return false;
        }
        // After every command, so tweens, delays and coroutines advance and the click is seen by
        // the next frame before print runs.
        Player.Run(1);
        return true;
    }

    void swipe(float x, float y)
    {
        // Reaches each component of the matrix object that has an OnSwipe method; left, for
        // example, passes (-1, 0).
        controller.gameObject.SendMessage("OnSwipe", new SwipeGesture { Move = new Vector2(x, y) });
    }

    //the value of the cube at grid cell m, n; 0 for none
    public int cell(int m, int n)
    {
        // A direct child of MatrixItems named after the cell: m 2, n 3 looks for
        // cube_(_2_3_)(Clone), and a tag of nodetype_16 gives 16.
        var cube = controller.MaxtixItemsObj.transform.Find("cube_(_" + m + "_" + n + "_)(Clone)");
        return cube == null ? 0 : int.Parse(cube.gameObject.tag.Split('_')[1]);
    }

    public string print()
    {
        var labels = controller.m_lblManager;
        var screen = new StringBuilder();
        // n runs from 9 down to -1 so larger n prints higher, matching up as (0, 1); each row
        // covers m -1 to 9, eleven cells padded to seven characters.
        for (int n = 9; n >= -1; n--)
        {
            for (int m = -1; m <= 9; m++)
                screen.Append((cell(m, n) == 0 ? "." : cell(m, n).ToString()).PadLeft(7));
            screen.AppendLine();
        }
        screen.AppendLine("score " + controller.m_fontsManager.lblScore.text + " (" + labels.lblAddScore.text + ")  level " + labels.lblLevel.text
            + "  target " + labels.lblTarget.text + "  step " + labels.lblStep.text + "  combo " + labels.lblCombo.text + "  best " + labels.lblBestTips.text);
        screen.AppendLine("items " + labels.lbltxtitem01.text + " " + labels.lbltxtitem02.text + " " + labels.lbltxtitem03.text
            + "  tip: " + labels.lblTips.GetComponent<Text>().text);
        screen.Append("open:");
        foreach (var layer in layers())
            if (layer.activeSelf)
                screen.Append(" " + layer.name + (layer.transform.Find("lblTargetvalue") ? " " + layer.transform.Find("lblTargetvalue").GetComponent<Text>().text : ""));
        return screen.ToString();
    }
}
