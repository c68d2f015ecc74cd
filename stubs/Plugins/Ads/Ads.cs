// Stand-in for the ad plug-ins: no ads here; a video is reported to the scene as skipped at once.
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    public static AdMobManager Instance;

    public bool initialized;

    void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void initializeAdMob() { initialized = true; }
    public void ShowAdMob() { }
    public void HideAdMob() { }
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
