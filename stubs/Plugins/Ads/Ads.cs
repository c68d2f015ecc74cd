// Stand-in for the ad plug-ins: no ads here; the banner's shown/hidden state is kept, and a video is reported to the scene as completed at once.
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    public static AdMobManager Instance;

    public bool initialized;
    public bool bannerShown;

    void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void initializeAdMob() { initialized = true; }
    public void ShowAdMob() { bannerShown = true; }
    public void HideAdMob() { bannerShown = false; }
    public void ShowFullPageAd() { }
}

public class UnityAdsManager
{
    static UnityAdsManager _instance;
    public static UnityAdsManager Instance { get { return _instance ?? (_instance = new UnityAdsManager()); } }

    public bool isReadyVideoAds() { return false; }

    public void ShowUnityAdsVedio()
    {
        GameObject state = GameObject.FindWithTag("GameState");
        if (state != null) state.SendMessage("UnityAdsVideoCompleted", true);
    }
}
