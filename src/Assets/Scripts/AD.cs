/*
 * Wraps two ad libraries: Unity Advertisements for rewarded video, and GoogleMobileAd for banners
 * and interstitials. Start initialises both. The WatchVideo methods use the Unity ad when its
 * rewarded zone is ready and otherwise fall back to a Google interstitial, which is reloaded 5
 * seconds after each show. A reward action is kept in CallBack and runs when Unity reports
 * Finished, or right after an interstitial is shown. Two PlayerPrefs keys persist the flag that
 * allows the banner and the counter for automatic ads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System;

public class AD : MonoBehaviour {
	
	// Use this for initialization
	
	void Start(){
		
		Advertisement.Initialize( gameID, false );
		
		
		// The IsInited guard keeps a second Start from initialising again or requesting another
		// interstitial.
		if( !GoogleMobileAd.IsInited ){
		
		GoogleMobileAd.Init ();
		
		GoogleMobileAd.SetGender (GoogleGender.Male);
		GoogleMobileAd.AddKeyword("game");
		
		// Preloading here is what lets HasGoogleAD become true.
		GoogleMobileAd.LoadInterstitialAd();
		
		}
		
	}
	
	System.Action CallBack;
	
	string gameID = "YOUR_UNITY_ADS_GAME_ID";
	
	private GoogleMobileAdBanner googleMobileAdBanner;

	public void CreateAdBanner(){

		// No banner appears until SetPlayOnce(true) has been saved, and while one exists further
		// calls do nothing.
		if(IsPlayOnce()){
			Debug.Log("SetPlayOnce()");
			if(googleMobileAdBanner == null){
				Debug.Log("if(googleMobileAdBanner == null){");
				googleMobileAdBanner = GoogleMobileAd.CreateAdBanner (TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
			}
		}

	}

	public void DestroyBanner(){
		
		if (googleMobileAdBanner != null)
		{
			GoogleMobileAd.DestroyBanner (googleMobileAdBanner.id);
			// Clearing the reference lets CreateAdBanner build a new banner.
			googleMobileAdBanner = null;
		}
	}
	
	public void SetPlayOnce(bool b){
		
		// PlayerPrefs has no bool type, so the flag is stored as 1 or 0; a missing key reads 0,
		// which is false.
		int i = b == true ? 1 : 0;
		
		PlayerPrefs.SetInt ("Ponce", i);
		PlayerPrefs.Save ();
	}
	
	public bool IsPlayOnce(){
		
		int i = PlayerPrefs.GetInt ("Ponce", 0);
		
		return i == 0 ? false : true;
	}
	
    public void WatchVideo(){
		
		// Clearing the callback stops a Finished result from this show from running an earlier
		// reward.
		CallBack = null;
		
		if (HasUnityAD()){

			string zoneId = "rewardedVideoZone";
			
			if (string.Equals(zoneId, string.Empty))
				zoneId = null;
			
			ShowOptions options = new ShowOptions();
			options.resultCallback = AdCallbackhandler;
			
			if (Advertisement.isReady(zoneId))
				Advertisement.Show(zoneId, options);
		}
		else if (HasGoogleAD()){
			
			GoogleMobileAd.ShowInterstitialAd();
			
			// Invoke looks the method up by name, so LoadInterstitialAd must keep that name.
			Invoke ("LoadInterstitialAd", 5f);
		}
    }

	public void WatchVideo(int adIndex, System.Action callBack){

		CallBack = callBack;

		// 1 selects Unity video and 2 selects a Google interstitial; any other value, or a
		// provider that isn't ready, shows nothing and never calls callBack.
		if (adIndex == 1 && HasUnityAD()){
			
			string zoneId = "rewardedVideoZone";
			
			if (string.Equals(zoneId, string.Empty))
				zoneId = null;
			
			ShowOptions options = new ShowOptions();
			options.resultCallback = AdCallbackhandler;
			
			if (Advertisement.isReady(zoneId))
				Advertisement.Show(zoneId, options);
		}
		else if(adIndex == 2 && HasGoogleAD()){
			
			GoogleMobileAd.ShowInterstitialAd();
			
			// The reward runs as soon as Show is requested, not when the ad closes.
			if(CallBack != null) CallBack();

			Invoke ("LoadInterstitialAd", 5f);
		}
	}
	
	/// <summary>
	/// Readiness is checked through HasUnityAD on rewardedVideoZone, but defaultZone is shown, with
	/// no ShowOptions, so no result reaches AdCallbackhandler.
	/// </summary>
	public void WatchVideo_CanCancel(){
		
		if (HasUnityAD()){
			
			string zoneId = "defaultZone";
			
			if (string.Equals(zoneId, string.Empty))
				zoneId = null;
			
			
			if (Advertisement.isReady(zoneId))
				Advertisement.Show(zoneId);
		}
		else if (HasGoogleAD()){
			
			GoogleMobileAd.ShowInterstitialAd();

			Invoke ("LoadInterstitialAd", 5f);
		}
	}
	
	public bool HasUnityAD(){
		
		string zoneId = "rewardedVideoZone";
		
		if (Advertisement.isReady(zoneId))
			return true;
		
		return false;
	}
	
	public bool HasGoogleAD(){

		if(!GoogleMobileAd.IsInterstitialReady){

			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// True when either provider has an ad ready.
	/// </summary>
	public bool HasUnityAndGoogleAD(){
		
		string zoneId = "rewardedVideoZone";
		
		if (!Advertisement.isReady(zoneId) && !GoogleMobileAd.IsInterstitialReady)
			return false;
		
		return true;
	}

	void AdCallbackhandler(ShowResult result) {

		// Only Finished runs CallBack; Skipped and Failed only log.
		switch (result) {
			
		case ShowResult.Finished:
			
			if(CallBack != null) CallBack();

			Debug.Log ("Ad Finished. Rewarding player...");

			break;
			
		case ShowResult.Skipped:
			Debug.Log ("Ad skipped. Son, I am dissapointed in you");
			break;

		case ShowResult.Failed:
			Debug.Log ("I swear this has never happened to me before");
			break;
		}
	}

	/// <summary>
	/// Freezes game time while Advertisement.isShowing, then restores the earlier timeScale; it
	/// must be started with StartCoroutine.
	/// </summary>
	IEnumerator WaitForAd(){
		float currentTimeScale = Time.timeScale;
		
		Time.timeScale = 0f;
		yield return null;
		
		while (Advertisement.isShowing)
			yield return null;
		
		Time.timeScale = currentTimeScale;
	}
	
	void LoadInterstitialAd(){
		
		GoogleMobileAd.LoadInterstitialAd ();
	}

	/// <summary>
	/// Returns true on every fifth call. For example, a stored 4 becomes 5, is reset to 0, and the
	/// method returns true.
	/// </summary>
	public bool AutoPlayAD()
	{
		int adTime = PlayerPrefs.GetInt ("APAD", 0);
		adTime += 1;

		if (adTime >= 5)
		{
			PlayerPrefs.SetInt ("APAD", 0);
			return true;
		}
		else
		{
			PlayerPrefs.SetInt ("APAD", adTime);
			return false;
		}
	}
}
