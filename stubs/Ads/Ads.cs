// Stand-in for the ad services: no ad is ever shown; showAds only logs that one would be.
using UnityEngine;

public class adMobManager : MonoBehaviour
{
    public void showAds()
    {
        Debug.Log("An ad would show here");
    }
}

public class UnityAdsExample : MonoBehaviour
{
}
