// Stand-ins for the services that can't be had here: GoogleAnalyticsV3, the analytics plug-in (the
// type alone), and AndroidUnity, the ads bridge, which prints each ad in place of showing it.
using System;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
}

public class AndroidUnity
{
    public static readonly AndroidUnity Instance = new AndroidUnity();

    public void ShowAd()
    {
        Console.WriteLine("Ad: interstitial shown");
    }

    /// <summary>The rewarded video always plays to its end here, and then the reward is given.</summary>
    public void ShowVideoAd(Action onFinished)
    {
        Console.WriteLine("Ad: rewarded video played to its end");
        onFinished();
    }
}
