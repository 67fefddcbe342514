/*
 * Sends GET requests to a fixed server endpoint and reports the outcome through a SERVER_RESPONSE
 * event. callServer starts the GetText coroutine, which waits for the request to finish. It then
 * fills an EventParam with FAILED and null data, or with SUCCESS and the response body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class HTTPCommunication : EventManager
{
    public System.EventHandler<System.EventArgs> OnServerResponse;
    string serverURL = "http://game-server.example:8000/CasualGamesAPI/GameApiServlet?jsonString=";

    // Use this for initialization
    void Start()
    {

    }
    public void callServer(string url)
    {
        Debug.Log("callser " + url);
        // The argument is appended as-is as the jsonString query value.
        StartCoroutine(GetText(serverURL + url));
    }
    
    IEnumerator GetText(string url)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
        

            EventParam eData = new EventParam();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                eData.type = "FAILED";
                eData.data = null;
            }
            else
            {
                eData.type = "SUCCESS";
                eData.data = www.downloadHandler.text;
                Debug.Log(www.downloadHandler.text);
            }

            // The event fires on both outcomes, so listeners must check type before reading data.
            this.TriggerEvent("SERVER_RESPONSE", eData);

        }
    }
}
