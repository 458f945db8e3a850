// Stand-in for the ad service: no ad is shown, it prints each call.
using UnityEngine;

public class AdManager : Singleton<AdManager> {
    public void InterstitialShow() { Debug.Log("AdManager.InterstitialShow"); }
    public void AdShowIcon() { Debug.Log("AdManager.AdShowIcon"); }
    public void AdHideIcon() { Debug.Log("AdManager.AdHideIcon"); }
    public void AdShowBigBanner() { Debug.Log("AdManager.AdShowBigBanner"); }
    public void AdHideBigBanner() { Debug.Log("AdManager.AdHideBigBanner"); }
}
