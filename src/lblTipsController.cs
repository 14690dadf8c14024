/*
 * Holds the tip texts for basic play, each of three items and an empty item; setText writes a
 * chosen one into the Text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class lblTipsController : MonoBehaviour
{
    public string basicControl = "Swipe to push the cubes; cubes of one colour merge into one of twice the value.";
    public string item01Tips = "Shrink: every 4, 8 and 16 turned into a 2.";
    public string item02Tips = "Bomb: tap a cube to blow it up with the cubes around it.";
    public string item03Tips = "Hammer: tap a cube to smash it.";
    public string item04Tips = "None of that item left.";

    public void setText(string tips)
    {
        GetComponent<Text>().text = tips;
    }
}
