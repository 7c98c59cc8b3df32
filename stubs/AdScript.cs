// Stand-in for the ad service (not that service): it prints what it would show. An interstitial counts as
// loaded once requested; showing one unloads it and closes it at once through InterstitialClosedFuncs.
using System;
using UnityEngine;

public class AdScript : MonoBehaviour
{
    public static AdScript Instance { get; private set; }

    public Action InterstitialClosedFuncs;

    bool interstitialLoaded;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        RequestInterstitial();
    }

    public void ShowBanner() { Debug.Log("Ad: banner shown"); }
    public void HideBanner() { Debug.Log("Ad: banner hidden"); }
    public void RequestInterstitial() { interstitialLoaded = true; }
    public bool IsInterstitialLoaded() { return interstitialLoaded; }

    public void ShowInterstitial()
    {
        Debug.Log("Ad: interstitial shown");
        interstitialLoaded = false;
        if (InterstitialClosedFuncs != null) InterstitialClosedFuncs();
    }
}

// Stand-in for the share-sheet plugin (not that plugin): it prints what it would share.
public static class SocialConnector
{
    public static void Share(string text, string url, string textureUrl)
    {
        Debug.Log("Share sheet: " + text + " | " + url + " | " + textureUrl);
    }
}
