using ChartboostSDK;

/// <summary>
/// Hands ads to the ad network SDK and tells the AdService when a rewarded video was watched.
/// </summary>
public class ChartboostAdService : IAdService {

	private AdService adService;

	public ChartboostAdService(AdService adService) {
		this.adService = adService;
	}

	public void OnEnable() {
		Chartboost.RewardedVideoCompleted += OnRewardedVideoCompleted;
	}

	public void OnDisable() {
		Chartboost.RewardedVideoCompleted -= OnRewardedVideoCompleted;
	}

	public void ShowInterstitial() {
		Chartboost.ShowInterstitial();
	}

	public void ShowVideo() {
		Chartboost.ShowRewardedVideo();
	}

	public bool IsAdVisible() {
		return Chartboost.IsImpressionVisible();
	}

	private void OnRewardedVideoCompleted() {
		adService.WatchedVideo(true);
	}
}
