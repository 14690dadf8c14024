using UnityEngine;

public class btnController : MonoBehaviour
{
    //hides the button's selected mark
    public void StopSelectedState()
    {
        transform.Find("selected").gameObject.SetActive(false);
    }
}
