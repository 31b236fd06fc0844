using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos, interstitials and banners through the ad service.
/// </summary>
public class AdManager : ALRORIOSingleton<AdManager> {

    public string rewardedPlacement = "rewardedVideo";
    public string interstitialPlacement = "video";
    public string bannerPlacement = "banner";

    public bool isRewardedReady
    {
        get
        {
            return Advertisement.IsReady(rewardedPlacement);
        }
    }

    //ask the service for a rewarded video
    public void RequestRewardedVideo()
    {
        Advertisement.Load(rewardedPlacement);
    }//end RequestRewardedVideo

    public void ShowRewardedVideo()
    {
        ShowOptions options = new ShowOptions { resultCallback = HandleRewardedResult };
        Advertisement.Show(rewardedPlacement, options);
    }//end ShowRewardedVideo

    // Only a finished video gives the reward; skipped and failed give nothing.
    private void HandleRewardedResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            RewardsHandler.Instance.TriggerReward();
        }
    }//end HandleRewardedResult

    public void DisplayInterstitial()
    {
        if (Advertisement.IsReady(interstitialPlacement))
        {
            Advertisement.Show(interstitialPlacement);
        }
    }//end DisplayInterstitial

    public void DisplayBanner()
    {
        Advertisement.Banner.Show(bannerPlacement);
    }//end DisplayBanner

}//end AdManager
