// Stand-in for the ad service: logs that an interstitial would show.
using UnityEngine;

public class AdManager
{
    public static AdManager instance = new AdManager();

    public void ShowInterstitialAd() { Debug.Log("AdManager: an interstitial would show"); }
}
