/*
 * Shows a house advert as a textured, clickable mesh. It starts with a default icon, then takes
 * the image and link of the advert at its current slot once the manager reports that slot's image
 * downloaded. Update retries a random downloaded slot while nothing has loaded, and Hide moves on
 * to the next numbered slot. With autoIncrementAd the slot number is kept in PlayerPrefs, so each
 * start uses the next number. showAd remembers a show request made before the advert loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicAds : MonoBehaviour {
	private MeshRenderer meshRender;
	private BoxCollider boxCollider;
	public Texture2D defaultIcon;
	public string adSlotPrefix;
	public int uniqueDynamicAdId;

	public bool autoIncrementAd;
	public GameObject closeButton;
	public string defaultPackage = "com.gree.bfherorun";

	public int nextHouseAdIncrement = 1;
	
	public bool isFullScreen;

	public float scaleAd = 1.0f;
	public bool autoShowAd = true;
	public bool canUseFallback = true;

	public bool loadedAd = false;
	bool showAd;

	private List<string> slotsList = new List<string>();

	private Vector3 normalScale, largeScale;

	protected static string AdPrefsPrefix = "avasp";
	
	private string url = string.Empty;	

	// used when matching the slot with the advertisement
	string slotIdReference;
	
	float waitTimer = 5;

	// Use this for initialization
	void Start()
	{
		loadedAd = false;
		showAd = autoShowAd;

		meshRender = GetComponent<MeshRenderer> ();
		boxCollider = GetComponent<BoxCollider> ();

		url = defaultPackage;
		loadTexture(defaultIcon);

		if (autoIncrementAd) {
			// Reads the saved slot number and stores it plus one: with 3 saved, this run uses the
			// prefix plus 3 and the next run starts at 4.
			nextHouseAdIncrement = PlayerPrefs.GetInt (AdPrefsPrefix + uniqueDynamicAdId, nextHouseAdIncrement);
			
			PlayerPrefs.SetInt(AdPrefsPrefix + uniqueDynamicAdId, nextHouseAdIncrement + 1);
			PlayerPrefs.Save();	
			
			slotIdReference = adSlotPrefix + nextHouseAdIncrement;
			
		} else {
			slotIdReference = adSlotPrefix;
		}
		
		Debug.Log(slotIdReference);

		AVHouseAdManager.Manager.advertImageDownloaded += AdvertImageDownloaded;
	}
	
	void Update ()
	{
		if(!loadedAd)
		{
			// Until an advert loads, this retries after 5 seconds and then every 30. The timer
			// resets even when no slot has downloaded yet.
			if(waitTimer <= 0)
			{
				if(slotsList.Count > 0)
				{
					slotIdReference = slotsList[Random.Range(0, slotsList.Count)];
					
					// The saved slot number goes back to 1 whenever a random slot is used instead
					// of the numbered sequence.
					PlayerPrefs.SetInt(AdPrefsPrefix + uniqueDynamicAdId, 1);
					PlayerPrefs.Save();
					
					ReloadAdWithSlotId(slotIdReference);
				}
				
				waitTimer = 30;
			}
			else
			{
				waitTimer -= Time.deltaTime;
			}
		}
	}
	
	void AdvertImageDownloaded (string slotName)
	{
		// Every downloaded slot whose name contains the prefix becomes a candidate for the random
		// retry in Update.
		if(slotName.Contains(adSlotPrefix))
		{
			slotsList.Add(slotName);
		}
		
		if(slotName == slotIdReference)
		{
			AdvertIsAvailable();
		}
	}
	
	void loadTexture(Texture2D texture)
	{
		// Scale is reset first, so the renderer bounds read below reflect the mesh at unit scale.
		transform.localScale = new Vector3 (1, 1, 1);
			
		meshRender.material.mainTexture = texture;

		// Scale is pixel size over 100 times the mesh size. A 512-pixel texture on a mesh 5 units
		// wide gives 512 / 500 = 1.024 before scaleAd. The height goes into the z axis.
		float scaleX = texture.width / (100 * meshRender.bounds.size.x);
		float scaleY = texture.height / (100 * meshRender.bounds.size.y);

		Vector3 uniformScale = new Vector3 (scaleX * scaleAd, 1, scaleY * scaleAd);

		transform.localScale = uniformScale;

		normalScale = uniformScale;
		// largeScale, 10% bigger, is applied while the advert is pressed.
		largeScale = normalScale * 1.1f;

		boxCollider.size = new Vector3 (meshRender.bounds.size.x / normalScale.x, 1, meshRender.bounds.size.y / normalScale.z);
	}
	
	void AdvertIsAvailable ()
	{
		// Only the first load counts; ReloadAdWithSlotId must clear loadedAd before another slot
		// can replace it.
		if (!loadedAd) {
			
			AVHouseAd ad = AVHouseAdManager.Manager.GetAdvertAtSlot (slotIdReference);

			if (ad != null) {
				
				loadTexture (ad.image);
				
				url = ad.adURL;
				loadedAd = true;
				
				// A show requested before loading is carried out here, once.
				if (showAd) {
					
					meshRender.enabled = true;
					boxCollider.enabled = true;
					
					showAd = false;
					
					if (closeButton != null) {
						AddCloseButton ();
					}
					
				}
			}
		}
	}

	void OnMouseDown ()
	{
		// Grows the advert while pressed; OnMouseUp restores normalScale.
		this.gameObject.transform.localScale = largeScale;

		GoogleAnalytics.Instance.LogEvent ("House Ad Clicked", slotIdReference, url, 0);

		Debug.Log ("Advert URL: " + url);
		AVHouseAdInterface.OpenHouseAdUrl (url, slotIdReference);

		// Full-screen adverts close themselves on tap, after opening the tapped advert's link,
		// which also moves on to the next slot.
		if (loadedAd && meshRender.enabled && isFullScreen) {
			Hide();
		}
	}

	void OnMouseUp ()
	{
		this.gameObject.transform.localScale = normalScale;
	}
	
	public void Show()
	{
		showAd = true;
		
		ShowIfLoaded();
	}

	/// <summary>
	/// Unlike Show, this does nothing later if the advert has not loaded, because showAd stays
	/// unset.
	/// </summary>
	public void ShowIfLoaded()
	{
		if (loadedAd) {
			
			meshRender.enabled = true;
			boxCollider.enabled = true;
			showAd = false;
			
			if (closeButton != null) {
				AddCloseButton ();
			}
		}
	}

	public void Hide ()
	{
		meshRender.enabled = false;
		boxCollider.enabled = false;
		
		showAd = false;
		
		if (closeButton != null) {
			closeButton.SetActive (false);
		}

		// Steps to the next numbered slot and wraps to 1 when the manager has no advert there. For
		// example, after slot 4 with no slot 5, slot 1 is reloaded.
		if (autoIncrementAd) {
			nextHouseAdIncrement++;			
			
			// if it cannot find the next slot, start from the beginning where our games are located
			string nexSlotId = adSlotPrefix + nextHouseAdIncrement;
			
			if(AVHouseAdManager.Manager.GetAdvertAtSlot(nexSlotId) == null)
			{
				nextHouseAdIncrement = 1;
				nexSlotId = adSlotPrefix + nextHouseAdIncrement;
			}
			
			ReloadAdWithSlotId(adSlotPrefix + nextHouseAdIncrement);
		}
	}
	
	public void ReloadAdWithSlotId(string slot)
	{
		loadedAd = false;
		
		AVHouseAd ad = AVHouseAdManager.Manager.GetAdvertAtSlot (slot);

		// A slot is rejected when it has no advert or its link equals the package string below.
		// The fallback slot, used if allowed, gets no such link check.
		bool useSlot = (ad != null);
		
		if(!useSlot)
		{
			Debug.Log ("Dynamic Ad: Ad slot '" + slot + "' was not found!");
		}
		
		if(useSlot && ("com.evratro.trackracing3d" == ad.adURL))
		{
			useSlot = false;
			Debug.Log("Dynamic Ad: Ad slot '" + slot + "' is using a URL matching this game!");
		}

		if(!useSlot && canUseFallback)
		{
			Debug.Log("Dynamic Ad: Unable to use desired ad slot. Using fallback slot.");
			slot = adSlotPrefix + "Fallback";
		}

		slotIdReference = slot;
		
		// If the chosen slot has no advert yet, loadedAd stays false, and the download event or
		// Update's retry loads it later.
		AdvertIsAvailable ();
	}
	
	void AddCloseButton ()
	{
		closeButton.SetActive (true);

		// Places the close button at the advert's top-right corner, half the rendered width and
		// height from its centre, keeping the button's own depth.
		Vector3 offSet = new Vector3 (meshRender.bounds.size.x / 2, meshRender.bounds.size.y / 2, 0);
		Vector3 position = new Vector3 (transform.position.x, transform.position.y, closeButton.transform.position.z);

		closeButton.transform.position = position + offSet;
	}
}
