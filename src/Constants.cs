/// <summary>
/// Fixed values shared by the scripts. The ad unit ids are the ad service's published test units.
/// </summary>
public static class Constants
{
    public const string _rewardedAdId = "ca-app-pub-3940256099942544/5224354917";
    public const string _interstitialAdId = "ca-app-pub-3940256099942544/1033173712";
}
