// Stand-in for Google Mobile Ads, an ad service (not its code): an interstitial loads at once and is
// shown once, as a log line.
namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build () { return new AdRequest(); }
		}
	}

	public class InterstitialAd {
		string adUnitId;
		bool loaded;
		public InterstitialAd (string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd (AdRequest request) { loaded = true; }
		public bool IsLoaded () { return loaded; }
		public void Show () {
			if (loaded) { UnityEngine.Debug.Log("Interstitial shown: " + adUnitId); }
			loaded = false;
		}
		public void Destroy () { loaded = false; }
	}
}
