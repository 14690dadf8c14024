// Stand-ins for the ad and Game Center bridges (AdMob on iOS, the Android plug-in, iOS Game Center): each logs the
// request; nothing is shown or paid, and no rewarded ad is ever ready.
using System;
using UnityEngine;

public class admobIOSController : MonoBehaviour
{
    public static admobIOSController instance;

    void Awake()
    {
        instance = this;
    }

    public void LoadInterstitial()
    {
        Debug.Log("AdMob: load interstitial");
    }
}

public class AndroidController : MonoBehaviour
{
    public static AndroidController instance;

    public bool isShowBtnReward = false;

    void Awake()
    {
        instance = this;
    }

    public void req_inter_ad_1()
    {
        Debug.Log("Android: interstitial ad 1");
    }

    public void req_inter_ad_2()
    {
        Debug.Log("Android: interstitial ad 2");
    }
}

public class IOSManager : MonoBehaviour
{
    public static IOSManager instance;

    public string reword01 = "reword01";
    public string reword02 = "reword02";
    public string reword03 = "reword03";
    public string reword04 = "reword04";
    public string reword05 = "reword05";

    void Awake()
    {
        instance = this;
    }

    public void uploadChengJiu(string achievementId, double progress, Action<bool> callback)
    {
        Debug.Log("Game Center: achievement " + achievementId + " " + progress);
    }
}
