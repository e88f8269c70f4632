// Stand-in for the ad service (not here): counts the ads it is asked to show and prints each.
using UnityEngine;

public class AdsManager
{
    public static AdsManager instance = new AdsManager();
    public int shown;

    public void showAds()
    {
        shown++;
        Debug.Log("ad shown");
    }
}
