// Stand-in for the CytarenSdk ad SDK: it logs the interstitial it would show.
using UnityEngine;

public class CytarenSdk
{
    public static readonly CytarenSdk Instance = new CytarenSdk();
    public void ShowInterstitial()
    {
        Debug.Log("CytarenSdk: interstitial shown");
    }
}
