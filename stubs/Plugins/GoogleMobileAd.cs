// Stand-in for the Google Mobile Ads plug-in: an interstitial is ready once loaded, until shown; banners get ids.
using UnityEngine;

public enum GADBannerSize { BANNER, SMART_BANNER }

public class GoogleMobileAdBanner {
	public int id;
}

public static class GoogleMobileAd {
	private static int lastBannerId;

	public static bool IsInited { get; private set; }
	public static bool IsInterstitialReady { get; private set; }

	public static void Init() {
		IsInited = true;
	}

	public static void SetGender(GoogleGender gender) {}

	public static void AddKeyword(string keyword) {}

	public static void LoadInterstitialAd() {
		IsInterstitialReady = IsInited;
	}

	public static void ShowInterstitialAd() {
		IsInterstitialReady = false;
	}

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		return new GoogleMobileAdBanner { id = ++lastBannerId };
	}

	public static void DestroyBanner(int id) {}
}
