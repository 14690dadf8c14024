/*
 * Writes the current target, level times 1000, into its own Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class lbltargetValue : MonoBehaviour
{
    public void updateValue()
    {
        GetComponent<Text>().text = DataManager.instance.getTarget().ToString();
    }
}
