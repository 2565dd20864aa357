// Stand-in for the advert, analytics and store SDK: the AdMob banner and interstitials, house
// adverts read from a local XML file in place of the server, store links and analytics events,
// each printed where the device would show it. No network and no real adverts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

public class AVAdMobManager : MonoBehaviour {
	static AVAdMobManager instance;

	public static AVAdMobManager Instance {
		get {
			if (instance == null) instance = new GameObject ("AVAdMobManager").AddComponent<AVAdMobManager> ();
			return instance;
		}
	}

	public AVAdPositionConfiguration bannerPosition;
	public bool bannerShown, interstitialLoaded;

	public void SetBannerConfiguration (AVAdPositionConfiguration position) {
		bannerPosition = position;
	}

	public void ShowBanner () {
		bannerShown = true;
	}

	public void CreateAdMobInterstitials () {
		interstitialLoaded = true;
	}

	public bool IsAdMobInterstitialReady () {
		return interstitialLoaded;
	}

	public void ShowAbMobIntersitial () {
		Debug.Log ("Interstitial shown");
		CreateAdMobInterstitials ();
	}
}

public class AVHouseAdManager : MonoBehaviour {
	/// <summary>The advert list read in place of the server's; its imageURLs name PNG files beside it.</summary>
	public static string xmlPath = Path.Combine (AppContext.BaseDirectory, "houseads", "houseads.xml");

	static AVHouseAdManager manager;

	public static AVHouseAdManager Manager {
		get {
			if (manager == null) manager = new GameObject ("AVHouseAdManager").AddComponent<AVHouseAdManager> ();
			return manager;
		}
	}

	public event EventAdImage advertImageDownloaded;

	Dictionary<string, AVHouseAd> adverts = new Dictionary<string, AVHouseAd> ();
	Queue<string> downloads = new Queue<string> ();

	public void GetXMLFromServer (bool forceRefresh) {
		foreach (XElement e in XDocument.Load (xmlPath).Root.Elements ("advert")) {
			AVHouseAd ad = new AVHouseAd { active = true, slotId = (string) e.Attribute ("slotId"), adURL = (string) e.Attribute ("adURL"), imageURL = (string) e.Attribute ("imageURL") };
			ad.image = new Texture2D (0, 0) { name = ad.imageURL };
			ad.image.LoadImage (File.ReadAllBytes (Path.Combine (Path.GetDirectoryName (xmlPath), ad.imageURL)));
			adverts[ad.slotId] = ad;
			downloads.Enqueue (ad.slotId);
		}
	}

	public AVHouseAd GetAdvertAtSlot (string slotId) {
		return adverts.TryGetValue (slotId, out AVHouseAd ad) ? ad : null;
	}

	// One image arrives a frame, as downloads would.
	void Update () {
		if (downloads.Count > 0) advertImageDownloaded?.Invoke (downloads.Dequeue ());
	}
}

public static class AVAndroidInterface {
	public static class HouseAds {
		public static void ShowAppLinkInMarketPlaceWithReferral (string package, string referrer, string slotId) {
			Application.OpenURL ("market://details?id=" + package + "&referrer=" + referrer + "&slot=" + slotId);
		}

		public static void ShowMoreGamesInMarketPlace () {
			Debug.Log ("Store: more games page");
		}
	}
}

public class GoogleAnalytics {
	public static GoogleAnalytics Instance = new GoogleAnalytics ();

	public void LogEvent (string category, string action, string label, long value) {
		Debug.Log ("Analytics: " + category + " | " + action + " | " + label + " | " + value);
	}
}

public enum AVInAppID {
}
