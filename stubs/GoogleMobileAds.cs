// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): an ad service with no network,
// that says through Debug.Log what it loads and shows.
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build () => new AdRequest ();
		}
	}

	public class InterstitialAd {
		string adUnitId;
		bool loaded;

		public InterstitialAd (string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request) {
			loaded = true;
			Debug.Log ("Ad loaded " + adUnitId);
		}

		public bool IsLoaded () => loaded;

		public void Show () => Debug.Log ("Ad shown " + adUnitId);
	}
}
