/*
 * Gathers install details from the Android device once, then attaches them as extras to every
 * banner and interstitial request. Awake fills the package name, installer, helper-package
 * versions, the dp and ap values and ownership, and Unity runs it before Start, so the first
 * request built in Start sees these values. Interstitials run in a cycle of load, show and
 * destroy: a load failure, a close or a leave-application event destroys the current ad and loads
 * a fresh one. The player's choice to drop ads is kept in PlayerPrefs and checked before every
 * load or show, so it holds after a restart.
 */
using UnityEngine;

using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs keys that hold 1 for enabled and 0 for removed; a missing key reads as enabled.
	/// </summary>
	const string BannerAdsEnabledKey = "BannerAdsEnabled";
	const string InterstitialAdsEnabledKey = "InterstitialAdsEnabled";

	private string packageName;
	private string isrc;
	private string dp;
	private string ap;
	private string agsv;
	private string ampv;
	private string wti;
	private bool isOwned;
	/// <summary>
	/// Unix seconds of the last interstitial show, or of Start if none has been shown yet.
	/// </summary>
	private int lastInterstitialTime;
	private BannerView bannerView;
	private InterstitialAd interstitial;
	/// <summary>
	/// Set when a show is asked for before an ad has loaded, so HandleInterstitialLoaded can show
	/// it when it arrives.
	/// </summary>
	private bool _isWaitingForInterstitial = false;
	private bool _isInterstitialLoaded = false;
	public static AdManager Instance;
	private bool _showingInterstitial = false;

	public bool InterstitialAvailable
	{
		get {
			return _isInterstitialLoaded;
		}
	}

	public bool BannerAdsEnabled
	{
		get {
			// The default of 1 keeps banners on until RemoveBannerAds writes 0; any value other
			// than 1 counts as off.
			return PlayerPrefs.GetInt (BannerAdsEnabledKey, 1) == 1;
		}
	}

	public bool InterstitialAdsEnabled
	{
		get {
			return PlayerPrefs.GetInt (InterstitialAdsEnabledKey, 1) == 1;
		}
	}

	public bool IsOwned {
		get { return isOwned; }
	}

	private int GetCurrentTime(){
		// Whole seconds since the Unix epoch in UTC; the cast drops the fraction.
		return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
	}

	public int SecondsSinceLastInterstitial
	{
		// Example: a show at 1000 and a current time of 1090 give 90.
		get { return GetCurrentTime() - lastInterstitialTime; }
	}

	void Awake ()
	{
		// A later AdManager's Awake replaces this reference.
		Instance = this;

		//get package name
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		packageName = currentActivity.Call<string>("getPackageName");
		var pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		isrc = pm.Call<string>("getInstallerPackageName", packageName);
		// A null or empty installer becomes "na", so the isrc extra is never blank.
		if (isrc == null || isrc.Length == 0) {
			isrc = "na";
		}

		// Each lookup falls back to "na" when it finds nothing or throws.
		agsv = getPackageVersion ("com.valdefen.android", currentActivity);
		ampv = getPackageVersion ("com.ampsvc.android", currentActivity);
		dp = getPartner ("com.valdefen.android.provider.propertyprovider", currentActivity);
		ap = getPartner ("com.ampsvc.providers.propertyprovider", currentActivity);

		// wti is "true" only when no installer was recorded and at least one of dp and ap was
		// found. Example: isrc "na", dp "na" and ap "x" give "true".
		wti = (isrc == "na" && (dp != "na" || ap != "na")) ? "true" : "false";

		AndroidJavaObject cursor = null;
		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		isOwned = false;
		string[] projection = { "package_name" };
		string[] args = { packageName };
		// Asks the provider for the row whose package_name matches this app; isOwned stays false
		// unless that row is read and parsed.
		AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject> ("parse", "content://com.valdefen.android.provider.propertyprovider/ownership");
		try {
			AndroidJavaObject resolver = currentActivity.Call<AndroidJavaObject> ("getContentResolver");
			cursor = resolver.Call<AndroidJavaObject> ("query", uri, projection, 
				"package_name = ?", 
				args, null);

			if (cursor != null) {
				if (cursor.Call<bool> ("moveToFirst") == true) {
					string ownedStr = cursor.Call<string> ("getString", 0);
					// Convert.ToBoolean accepts "True" or "False" in any case; other text throws,
					// and the catch leaves isOwned false.
					isOwned = System.Convert.ToBoolean (ownedStr);
				}
			}
		} catch (System.Exception e) {
		}
	}
	/// <summary>
	/// Reads the dp column from the first row of the provider's /dp path. It returns "na" when the
	/// provider throws or the query yields no row.
	/// </summary>
	private string getPartner(string authority, AndroidJavaObject currentActivity){
		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject> ("parse", "content://" + authority + "/dp");
		AndroidJavaObject cursor = null;
		string value = "na";
		string[] args = { "dp" };
		try {
			AndroidJavaObject resolver = currentActivity.Call<AndroidJavaObject> ("getContentResolver");
			cursor = resolver.Call<AndroidJavaObject> ("query", uri, args, 
				null, 
				null, null);
			if (cursor != null) {
				if (cursor.Call<bool> ("moveToFirst") == true) {
					int index = cursor.Call<int>("getColumnIndex", "dp");
					value = cursor.Call<string> ("getString", index);
				}
			}
		} catch (System.Exception e) {
		} finally {
			if (cursor != null)
				cursor.Call ("close");
		}
		return value;
	}

	/// <summary>
	/// Returns the installed versionCode as text; getPackageInfo throws for a package that is not
	/// installed, so that case yields "na".
	/// </summary>
	private string getPackageVersion(string package, AndroidJavaObject currentActivity){
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject> ("getPackageManager");
		string value = "na";

		try {
			AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject> ("getPackageInfo", package, 0);
			int versionCode = packageInfo.Get<int>("versionCode");
			return versionCode.ToString();
		} catch (System.Exception e) {
		}
		return value;
	}

	void Start ()
	{
		// Starting the clock here makes SecondsSinceLastInterstitial count from startup until the
		// first show.
		lastInterstitialTime = GetCurrentTime ();
		loadInterstitial();
	}

	/// <summary>
	/// Creates and loads an interstitial only while the field is null, so getting a new ad requires
	/// clearing it first, as DestroyInterstitial does.
	/// </summary>
	private void loadInterstitial()
	{
		if (!InterstitialAdsEnabled) {
			return;
		}

		string adUnitId = "/4337/Mobile/Interstitial";

		if (interstitial == null) {
			interstitial = new InterstitialAd (adUnitId);
			// Called when an ad request has successfully loaded.
			interstitial.AdLoaded += HandleInterstitialLoaded;
			// Called when an ad request failed to load.
			interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
			// Called when an ad is shown.
			interstitial.AdOpened += HandleInterstitialOpened;
			// Called when the ad is closed.
			interstitial.AdClosing += HandleInterstitialClosing;
			// Called when the user is about to return to the application after tapping on an ad.
			interstitial.AdClosed += HandleInterstitialClosed;
			// Called when the ad click caused the user to leave the application.
			interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

			interstitial.LoadAd (createAdRequest ());
		}
	}

	AdRequest createAdRequest ()
	{
		AdRequest.Builder adRequestBuilder = new AdRequest.Builder ();
		// The same seven extras go on banner and interstitial requests alike.
		adRequestBuilder.AddExtra ("agsv", agsv);
		adRequestBuilder.AddExtra ("ampv", ampv);
		adRequestBuilder.AddExtra ("ap", ap);
		adRequestBuilder.AddExtra ("dp", dp);
		adRequestBuilder.AddExtra ("pkg", packageName);
		adRequestBuilder.AddExtra ("isrc", isrc);
		adRequestBuilder.AddExtra ("wti", wti);

		return adRequestBuilder.Build ();
	}

	public void ShowInterstitial ()
	{
		if (!InterstitialAdsEnabled) {
			return;
		}

		// Shows at once when loaded; otherwise the request is held for HandleInterstitialLoaded.
		// Both paths stamp the time at the moment of showing.
		if(_isInterstitialLoaded){
			_showingInterstitial = true;
			lastInterstitialTime = GetCurrentTime();
			interstitial.Show();
		}
		else{
			_isWaitingForInterstitial = true;
		}
	}

	public bool ShowingInterstitial{
		get{ return _showingInterstitial; }
	}

	public void ShowBannerAds ()
	{
		if (!BannerAdsEnabled) {
			return;
		}

		// The banner is built and loaded once; later calls do nothing while bannerView exists.
		if (bannerView == null) {
			string adUnitId = "/4337/Mobile/Banner";
			bannerView = new BannerView (adUnitId, AdSize.SmartBanner, AdPosition.Top);
			// Called when an ad request has successfully loaded.
			bannerView.AdLoaded += HandleAdLoaded;
			// Called when an ad request failed to load.
			bannerView.AdFailedToLoad += HandleAdFailedToLoad;
			// Called when an ad is shown.

			bannerView.AdOpened += HandleAdOpened;
			// Called when the ad is closed.
			bannerView.AdClosing += HandleAdClosing;
			// Called when the user is about to return to the application after tapping on an ad.
			bannerView.AdClosed += HandleAdClosed;
			// Called when the ad click caused the user to leave the application.
			bannerView.AdLeftApplication += HandleAdLeftApplication;

			bannerView.LoadAd (createAdRequest ());
		}

	}

	/// <summary>
	/// Detaches every handler, so the loaded-and-waiting logic stops while the object is disabled;
	/// the ads themselves are not destroyed here.
	/// </summary>
	void OnDisable ()
	{
		// Removes Handlers

		if (bannerView != null) {
			bannerView.AdLoaded -= HandleAdLoaded;
			bannerView.AdFailedToLoad -= HandleAdFailedToLoad;
			bannerView.AdOpened -= HandleAdOpened;
			bannerView.AdClosing -= HandleAdClosing;
			bannerView.AdClosed -= HandleAdClosed;
			bannerView.AdLeftApplication -= HandleAdLeftApplication;
		}

		if (interstitial != null) {
			interstitial.AdLoaded -= HandleInterstitialLoaded;
			interstitial.AdFailedToLoad -= HandleInterstitialFailedToLoad;
			interstitial.AdOpened -= HandleInterstitialOpened;
			interstitial.AdClosing -= HandleInterstitialClosing;
			interstitial.AdClosed -= HandleInterstitialClosed;
			interstitial.AdLeftApplication -= HandleInterstitialLeftApplication;
		}
	}

	public void RemoveInterstitialAds ()
	{
		// Saving at once keeps the choice after a restart; from then on loadInterstitial and
		// ShowInterstitial return early.
		PlayerPrefs.SetInt (InterstitialAdsEnabledKey, 0);
		PlayerPrefs.Save ();

		if (interstitial != null) {
			interstitial.Destroy ();
			interstitial = null;
		}
	}

	public void RemoveBannerAds ()
	{
		PlayerPrefs.SetInt (BannerAdsEnabledKey, 0);
		PlayerPrefs.Save ();

		if (bannerView != null) {
			bannerView.Hide ();
			bannerView.Destroy ();
			// Disabling detaches the interstitial handlers too, so only once those are removed as well.
			if (!InterstitialAdsEnabled)
				gameObject.SetActive (false);
			bannerView = null;
		}
	}

	public void RemoveAds ()
	{
		RemoveInterstitialAds ();
		RemoveBannerAds ();
	}

	/// <summary>
	/// Resets the loaded and showing flags, then loads a replacement. When interstitials have been
	/// removed, loadInterstitial returns early and no new ad is made.
	/// </summary>
	void DestroyInterstitial(){
		if (interstitial != null) {
			interstitial.Destroy ();
			interstitial = null;
		}

		_showingInterstitial = false;
		_isInterstitialLoaded = false;

		loadInterstitial ();
	}

	#region Banner callback handlers
	
	void HandleAdLoaded (object sender, System.EventArgs args)
	{
		print ("HandleAdLoaded event received.");
	}

	void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		print ("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	void HandleAdOpened (object sender, System.EventArgs e)
	{
		print ("HandleAdOpened event received");
	}

	void HandleAdClosing (object sender, System.EventArgs e)
	{
		print ("HandleAdClosing event received");
	}

	void HandleAdClosed (object sender, System.EventArgs e)
	{
		print ("HandleAdClosed event received");
	}

	void HandleAdLeftApplication (object sender, System.EventArgs e)
	{
		print ("HandleAdLeftApplication event received");
	}
	
	#endregion
	#region Interstitial callback handlers
	
	void HandleInterstitialLoaded (object sender, System.EventArgs args)
	{
		print ("HandleInterstitialLoaded event received.");
		// If a show was already asked for, it happens now and the waiting flag is cleared;
		// otherwise the ad waits for the next ShowInterstitial.
		_isInterstitialLoaded = true;
		if (_isWaitingForInterstitial) {
			lastInterstitialTime = GetCurrentTime();
			interstitial.Show ();
			_showingInterstitial = true;
			_isWaitingForInterstitial = false;
		}
	}
	
	void HandleInterstitialFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		// Destroying also starts a new load, so each failure is followed by another request.
		DestroyInterstitial ();
		print ("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}
	
	void HandleInterstitialOpened (object sender, System.EventArgs e)
	{
		print ("HandleInterstitialOpened event received");
	}
	
	void HandleInterstitialClosing (object sender, System.EventArgs e)
	{
		print ("HandleInterstitialClosing event received");
	}
	
	void HandleInterstitialClosed (object sender, System.EventArgs e)
	{
		print ("HandleInterstitialClosed event received");
		// Replacing the ad right after it closes lets the next one load before the game asks for
		// it.
		DestroyInterstitial ();
	}
	
	void HandleInterstitialLeftApplication (object sender, System.EventArgs e)
	{
		print ("HandleInterstitialLeftApplication event received");
		DestroyInterstitial ();
	}
	
	#endregion
}
