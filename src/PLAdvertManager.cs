/*
 * Lazily created singleton that shows a house ad and loads AdMob interstitials. RetrieveAdvert
 * resubscribes to the AdMob events, requests JSON from the ad source and loads an interstitial. A
 * coroutine reads imageURL and navigateURL from the reply. When an image URL is known, a second
 * coroutine downloads the image into one shared texture and puts it as a sprite on the Image of
 * the object given to SetAdsObject. LoadAdvertLink then opens the navigate URL. SetAdsObject must
 * run before the image arrives, since SetAdSprite reads advertGO.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class PLAdvertManager : MonoBehaviour 
{
    private GameObject advertGO;
    public Texture2D adImageTexture;

	private string adSourceURL = "http://www.ads.example/adsMAPI.aspx";
	private string adImageURL = string.Empty;
	private string adNavigateURL = string.Empty;
	
	private static PLAdvertManager instance;
	private PLAdvertManager() {}
	
	public static PLAdvertManager Instance
	{
		get
		{
			// The first access builds a GameObject that survives scene loads, and later accesses
			// reuse it.
			if(instance == null)
			{
				GameObject go = new GameObject();
				go.name = "PLAdvertManager";
				instance = go.AddComponent<PLAdvertManager>();
				DontDestroyOnLoad(go);
			}
	
			return instance;
		}
	}

    private bool isAdvert = true;

#region Normal Ads
	/// <summary>
	/// RetrieveAdvert calls this every time, so the handlers are taken off before they are added, and
	/// each event fires its handler once.
	/// </summary>
	public void Instantiate()
	{
		AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
	}
	
	public void RetrieveAdvert()
	{
		Instantiate();

        if (isAdvert)
        {
            WWW www = new WWW(adSourceURL);
            Debug.Log("Sending request for url: " + adSourceURL);
            StartCoroutine(RetrieveAdvertRequest(www));
        }

        LoadAdmobInterstitialAd();
	}
	
	private IEnumerator RetrieveAdvertRequest(WWW www)
	{
		yield return www;
		
		if(www.error==null)
		{
			Debug.Log("WWW Ok!: " + www.text);
			// A response that isn't a JSON object gives null and is left alone.
			IDictionary output = Json.Deserialize(www.text) as IDictionary;
			if(output == null) yield break;

			if(output.Contains("imageURL"))
			{
				adImageURL = (string) output["imageURL"]; 
			}
			
			if(output.Contains("navigateURL"))
			{
				adNavigateURL= (string) output["navigateURL"]; 
			}
			
			// The image URL keeps its earlier value when a reply lacks imageURL, so the last known
			// image is downloaded again.
			if(adImageURL != string.Empty)
			{
				RetrieveAdImage();
			}
		}
		else 
		{
			Debug.Log("Retrieve Advert Error: " + www.error);
		}
	}
	
	private void RetrieveAdImage()
	{
		WWW www = new WWW(adImageURL);
		Debug.Log("Sending request for url: " + adImageURL);
		StartCoroutine(RetrieveAdImageRequest(www));
	}

	private IEnumerator RetrieveAdImageRequest(WWW www)
	{
		yield return www;

		if(www.error == null)
		{
			Debug.Log ("Ad image successfully retrieved");
            // One texture, made at the first image, takes each image in turn.
            if(adImageTexture == null) adImageTexture = new Texture2D(960, 150);   
			www.LoadImageIntoTexture(adImageTexture);
            SetAdSprite();
		}
		else 
		{
			Debug.Log("Retrieve Advert Error: " + www.error);
		}
	}	

    public void SetAdsObject(GameObject _object)
    {
        advertGO = _object;
    }
	
	private void SetAdSprite()
	{
        // Only an object with a UI Image gets the sprite; any other object is left unchanged.
        if (advertGO.GetComponent<UnityEngine.UI.Image>() != null)
		{   
            UnityEngine.UI.Image tempImage = advertGO.GetComponent<UnityEngine.UI.Image>();
            tempImage.sprite = Sprite.Create(adImageTexture, new Rect(0,0,adImageTexture.width, adImageTexture.height), new Vector2(0.5f,0.5f), 100);
            tempImage.color = new UnityEngine.Color(255,255,255,255);
		}
	}
	
	private void SetAdImage()
	{
		if(adImageTexture != null)
		{
			advertGO = new GameObject();
			SpriteRenderer _renderer = advertGO.AddComponent<SpriteRenderer>();
			_renderer.sprite = Sprite.Create(adImageTexture, new Rect(0,0,adImageTexture.width, adImageTexture.height), new Vector2(0.5f,0.5f), 100);

			// These scales size the sprite to 960 by 150 pixels at 100 pixels per unit, i.e. 9.6
			// by 1.5 units; a 480x75 texture gets scale 2 on both axes.
			float _scaleX = (960f / adImageTexture.width);
			float _scaleY = (150f / adImageTexture.height);
			
			advertGO.transform.localScale = new Vector3(_scaleX, _scaleY, 1);
			
			BoxCollider2D _boxCollider = advertGO.AddComponent<BoxCollider2D>();
			// The collider is in local space, so dividing by the scale leaves it 9.6 by 1.5 world
			// units after scaling; for scale 2 it is 4.8 by 0.75 locally.
			_boxCollider.size = new Vector2(9.6f / _scaleX, 1.5f / _scaleY);
		}
	}
	
	public void LoadAdvertLink()
	{
		// With no navigate URL received, a click does nothing.
		if(adNavigateURL != string.Empty)
		{
			Debug.Log("Opening ad link");
			Application.OpenURL(adNavigateURL);
		}
	}
#endregion	

#region Admob Ads
	public void LoadAdmobInterstitialAd()
	{
		AdmobAd.Instance().LoadInterstitialAd(true);
	}

	public void ShowAdmobInterstitialAd()
	{
		AdmobAd.Instance().ShowInterstitialAd();
	}

	// Events 
	void OnFailedToReceiveAdInterstitial(string _error)
	{
		// Each failure starts another load at once, so loading repeats until one succeeds.
		LoadAdmobInterstitialAd();
	}
	void OnReceiveAdInterstitial()
	{
	}
#endregion
}
