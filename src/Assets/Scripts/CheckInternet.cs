/*
 * Survives scene loads and, about every five seconds, requests a web page to update WifiConnected.
 * The flag is true if the request finished without an error and false otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class CheckInternet : MonoBehaviour {

    public bool WifiConnected;
    public bool StartCheckInternet;

    // Use this for initialization
    void Start () {
        WifiConnected = false;
        StartCheckInternet = false;

        DontDestroyOnLoad(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
        if (!StartCheckInternet)
        {
            // Setting the flag before starting the coroutine stops Update from launching another
            // cycle until StartCheckingInternet clears it five seconds later.
            StartCheckInternet = true;
            StartCoroutine(StartCheckingInternet());
        }
    }

    IEnumerator StartCheckingInternet()
    {
        StartCoroutine(checkInternetConnection());
        yield return new WaitForSeconds(5f);
        StartCheckInternet = false;
    }
    IEnumerator checkInternetConnection()
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            WifiConnected = false;
        }
        else
        {
            WifiConnected = true;
        }
    }
}
