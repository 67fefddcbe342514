/*
 * Shows a popup that advertises another game picked at random from a remote JSON list. startPopup
 * activates the object, plays the opening animation and calls callServer. The first time, GetText
 * fetches the list and LoadImage downloads a banner for a random entry. Later openings reuse the
 * static list and the cached textures. The banner shown sets redirectGameId, which onGoToGame uses
 * to open the store page. The close and quit actions play a closing animation and finish one
 * second later through Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;

public class EvlaRixPromoBanner : MonoBehaviour
{
	public enum RESOLUTION_TYPE
    {
		portrait,
		landscape
    };
    /// <summary>
    /// Static, so all banners share the list and it is fetched once per run; null means it has not
    /// been fetched yet.
    /// </summary>
    private static List<string> gameIDs = null;

	/// <summary>
	/// Banner textures keyed by game ID, kept across openings so each image is downloaded once.
	/// </summary>
	private static Dictionary<string, Texture2D> fbImageTexture = new Dictionary<string, Texture2D>();
	private string serverURL = "http://ads.example/promo_ads/config.json";

	/// <summary>
	/// Empty until a banner is shown; while it is empty, onGoToGame opens the developer page
	/// instead.
	/// </summary>
	private string redirectGameId = string.Empty;
	public RESOLUTION_TYPE resolutionType = RESOLUTION_TYPE.landscape;

	// Use this for initialization
	void Start ()
	{
	}

	public void startPopup()
	{
		// Stops a second call from restarting the request and animation while the popup is
		// visible.
		if (gameObject.active)
			return;
		gameObject.SetActive(true);
		callServer();
		transform.GetChild(0).GetComponent<Animator>().Play("scaleup");
		
    }
	// Update is called once per frame
	void Update ()
	{

	}

	void callServer()
	{
		// Check internet connection
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Error. Check internet connection!");
			transform.GetChild(0).GetComponent<Animator>().Play("scaleup");
			return;
		}

		if (gameIDs == null)
		{
			Debug.Log("callser "+serverURL);
			StartCoroutine(GetText(serverURL));
		}
		else
		{
			// The integer Random.Range excludes its maximum, so with 3 IDs it returns 0, 1 or 2.
			int randomIndex = Random.Range(0, gameIDs.Count);
			Texture2D temp = null;
			if (fbImageTexture.TryGetValue(gameIDs[randomIndex], out temp))
			{
				transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = Sprite.Create(temp, new Rect(0, 0, temp.width, temp.height), new Vector2(0.5f, 0.5f), 100.0f);
				redirectGameId = gameIDs[randomIndex];
			}
			else
			{
				StartCoroutine(LoadImage(gameIDs[randomIndex]));
			}
		}
	}

	IEnumerator GetText(string url)
	{
		using (UnityWebRequest www = UnityWebRequest.Get(url))
		{
			yield return www.SendWebRequest();

			// On failure the popup hides itself and gameIDs stays null, so the next opening tries
			// the fetch again.
			if (www.isNetworkError || www.isHttpError)
			{
				this.gameObject.SetActive(false);
				Debug.Log(www.error);
			}
			else
			{
				JSONNode N = JSON.Parse(www.downloadHandler.text);
				Debug.Log("Evlarix promo confi "+Application.identifier+":"+N["gamelist"].Count);
				gameIDs = new List<string>();
				for (int i = 0; i < N["gamelist"].Count; i++)
				{
					// Skips the running app's own identifier so the app never advertises itself.
					if(Application.identifier != N["gamelist"][i])
						gameIDs.Add(N["gamelist"][i]);
				}
				int randomIndex = Random.Range(0, gameIDs.Count);
				StartCoroutine(LoadImage(gameIDs[randomIndex]));
			}
		}
	}

    IEnumerator LoadImage(string gId)
    {
		// The enum name becomes part of the path, which picks the portrait or landscape folder.
		WWW www = new WWW(string.Format("http://ads.example/promo_ads/{0}/{1}.jpg", resolutionType, gId));
		while (!www.isDone)
		{
			yield return null;
		}
		Debug.Log(www.texture.name + ":" + www.url);
		
		Texture2D temp = null;
		// A failed download is not cached, so a later opening loads it again.
		if (string.IsNullOrEmpty(www.error) && !fbImageTexture.TryGetValue(gId, out temp))
		{
			fbImageTexture.Add(gId, www.texture);
		}
		transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 100.0f);
		redirectGameId = gId;
		www.Dispose();
    }

	public void onGoToGame()
    {
		Debug.Log("goto game"+ redirectGameId);
		if (redirectGameId!=string.Empty)
			Application.OpenURL("market://details?id=" + redirectGameId);
		else
			Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
	}

	public void closepopup()
    {
		transform.GetChild(0).GetComponent<Animator>().Play("scaledown");
		// The one second delay lets the scaledown animation play before the object is deactivated.
		Invoke("hidepopup", 1.0f);
	}

	public void closeapp()
    {
		transform.GetChild(0).GetComponent<Animator>().Play("scaledown");
		Invoke("exitgame", 1.0f);
    }

	/// <summary>
	/// Called by name through Invoke, so renaming it breaks closeapp.
	/// </summary>
	void exitgame()
    {
		this.gameObject.SetActive(false);
		Application.Quit();
	}

	void hidepopup()
    {
		this.gameObject.SetActive(false);
	}
}
