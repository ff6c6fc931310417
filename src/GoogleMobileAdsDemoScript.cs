/*
 * Wraps AdMob's three formats. Each request method creates and loads a new ad. The banner and
 * interstitial show methods do nothing until their request has run, and the video shows only once
 * the SDK reports it loaded. A granted reward only sets AppStruct.adMoInterRewardPremio to 1, and
 * other code reads and clears it.
 */
using GoogleMobileAds.Api;

/// <summary>
/// Anuncios de AdMob: banner, intersticial y video con recompensa.
/// </summary>
public class GoogleMobileAdsDemoScript
{
    private string bannerId = "ADMOB_BANNER_ID";
    private string interstitialId = "ADMOB_INTERSTITIAL_ID";
    private string rewardedId = "ADMOB_REWARDED_ID";

    private BannerView bannerView;
    private InterstitialAd interstitial;

    public void requestBanner()
    {
        bannerView = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    public void showBanner()
    {
        if (bannerView != null)
            bannerView.Show();
    }

    public void hideBanner()
    {
        if (bannerView != null)
            bannerView.Hide();
    }

    public void requestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void showInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
            interstitial.Show();
    }

    public void requestRewardBasedVideo()
    {
        // Removing before adding keeps exactly one handler on the shared video instance, however
        // many times a video is requested; without it, each request would add another
        // subscription.
        RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), rewardedId);
    }

    public void showRewardBasedVideo()
    {
        if (RewardBasedVideoAd.Instance.IsLoaded())
            RewardBasedVideoAd.Instance.Show();
    }

    public bool rewardBasedVideoIsLoaded()
    {
        return RewardBasedVideoAd.Instance.IsLoaded();
    }

    // El premio del video lo lee AppStruct.rewardBasedVideocheckIntersticialReward.
    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        AppStruct.adMoInterRewardPremio = 1;
    }
}
