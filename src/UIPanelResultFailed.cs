/*
 * Shows the failed-stage panel with retry, lobby and reward-video buttons. It reuses
 * UIPanelResult.CheckShowAdsVideo and its shared timestamp, so both panels keep the same gap
 * between videos. Gold earned in the run is captured in Awake and added to the saved total when
 * the panel is disabled.
 */
using UnityEngine;

public class UIPanelResultFailed : MonoBehaviour {
	public GameObject m_BtnGoLobby;
	public GameObject m_BtnRetry;
	public GameObject m_BtnVideo;

	private int m_obtainGold;
	private bool m_isShowVideo;

	void Awake() {
		m_obtainGold = GameRuns.GetRuns().GetCoins();

		GameDefine.Define.Instance.AddClickEventListener(m_BtnRetry,	onClickRetry);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnGoLobby,	onClickGoLobby);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnVideo,	onClickShowVideo);
	}

	// Use this for initialization
	void Start () {
		m_isShowVideo = UIPanelResult.CheckShowAdsVideo();
		m_BtnVideo.SetActive(m_isShowVideo);

		if(AdMobManager.Instance!=null) {
			bool isEnableShowBanner = GameDefine.Define._isEnableBanner && GameDefine.Define._ispurchase==0;
			if(isEnableShowBanner) {
				AdMobManager.Instance.ShowAdMob ();	// admob 배너를 보여준다.
			}
		}
	} // end Start();

	void OnDisable() {
		GameDefine.Define._coin += m_obtainGold;
		GameDefine.Define.Instance.save_information();
	}

	/// <summary>
	/// If a raid wave number is set, the minigame comes next and the number is cleared; otherwise
	/// the market opens.
	/// </summary>
	void NextProgress() {
		GameDefine.EGameProgress progress = GameDefine.EGameProgress.PROGRESS_OPEN_MARKET;
		if(GameRuns._RaidWaveNo>0) {
			GameRuns._RaidWaveNo = 0;
			progress = GameDefine.EGameProgress.PROGRESS_BEGIN_MINIGAME;
		}
		GameRuns.GetRuns().passGameProgress(progress);
	}

	void onClickRetry(GameObject go) {
		AutoFade.LoadLevel("GameLobby",1.5f,1.5f,Color.black);
	}

	void onClickGoLobby(GameObject go) {
		AutoFade.LoadLevel("GameTitle",1.5f,1.5f,Color.black);
	}

	void onClickShowVideo(GameObject go) {
		GameRuns run = GameRuns.GetRuns();
		run.play_wave("button00");
		// Hiding the button first allows one request per panel, even when offline.
		m_BtnVideo.SetActive(false);
		if(Application.internetReachability==NetworkReachability.NotReachable) {
			UIPanelMessagebox.ShowMessagebox(run.m_camera[0].transform,"If you see the Video, you can get some gold.");
		}else{
			// Writes UIPanelResult's timestamp so the next check on either panel waits the full
			// 180 seconds.
			UIPanelResult._LastAdsVideoShowTime = System.DateTime.Now;
			UnityAdsManager.Instance.ShowUnityAdsVedio();
			GameDefine.Define.Instance.SendGoogleAnalytics(new GAEvent("GAME_ACTION","Ads","Video"));
		}
	}
}
