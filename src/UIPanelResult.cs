/*
 * Shows the stage-clear summary (kills, clear time and bonus gold, copied from the current run in
 * Awake) and offers a reward video when CheckShowAdsVideo allows it or on the first clear of the
 * session. Without the offer, Update moves on after four seconds; otherwise the Next button calls
 * onNextStage. onNextStage picks the next game progress and destroys the panel, and OnDisable then
 * advances the stage number, credits gold and saves.
 */
using UnityEngine;

public class UIPanelResult : MonoBehaviour {
	public const int CONST_SECONDTIME_VIDEO	= 180;
	static public int _JumpClearStageNo		= 1;
	/// <summary>
	/// Starts at the moment the class is first used, so no video passes the 180-second check right
	/// after that.
	/// </summary>
	static public System.DateTime _LastAdsVideoShowTime = System.DateTime.Now;
	/// <summary>
	/// The first result panel offers the video even when CheckShowAdsVideo says no; after that the
	/// counter stays at 0.
	/// </summary>
	static public int _firstVideo = 1;

	public UILabel m_strKillCount;
	public UILabel m_strClearTime;
	public UILabel m_strClearBonusGold;
	public GameObject m_obVideo;
	public GameObject m_BtnVideo;
	public GameObject m_BtnNext;

	private float m_timerStep;
	private int m_killcount;
	private int m_cleartime;
	private AntiHackInt m_bonusgold = new AntiHackInt(0);
	private bool m_isShowVideo;

	private bool m_isIncrease = true;

	void Awake() {
		// setup ui handler
		GameRuns run	= GameRuns.GetRuns();
		m_killcount 	= run.kill_count;
		m_bonusgold.Int		= run.clearBonusGold.Int;
		m_cleartime 	= (int)run.GetPlayTime();
		run.gamestate	= GameRuns.EState.ST_RESULT;

		// setup ui clicked event
		GameDefine.Define.Instance.AddClickEventListener(m_BtnVideo,	onClickShowVideo);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext,		onClickNext);
	}

	// Use this for initialization
	void Start () {
		// Example: 125 seconds gives 2 minutes and 5 seconds, shown as 02:05; minutes are not
		// wrapped at 60.
		System.TimeSpan span = System.TimeSpan.FromSeconds(m_cleartime);
		int minutes = (int)span.TotalMinutes;
		int seconds = span.Seconds;
		m_strKillCount.text = m_killcount.ToString();
		m_strClearBonusGold.text = m_bonusgold.Int.ToString();
		m_strClearTime.text	= minutes.ToString("D2") + ":" + seconds.ToString("D2");

		// 광고 보여주기 
		m_isShowVideo = CheckShowAdsVideo();
		if(_firstVideo>0) {
			m_isShowVideo = true;
			_firstVideo--;
			if(_firstVideo<0) _firstVideo = 0;
		}
		m_obVideo.SetActive(m_isShowVideo);

		if(AdMobManager.Instance!=null) {
			bool isEnableShowBanner = GameDefine.Define._isEnableBanner && GameDefine.Define._ispurchase==0;
			if(isEnableShowBanner) {
				AdMobManager.Instance.ShowAdMob ();	// admob 배너를 보여준다.
			}
		}
	} // end Start();

	void OnDisable() {
		// Skipped only when onNextStage took the stage-99 branch.
		if(m_isIncrease==true) GameDefine.Define._stageno++;
		GameDefine.Define._coin += GameRuns.GetRuns().GetCoins();	// 킬카운트에 따른 골드
		GameDefine.Define._coin += m_bonusgold.Int;	// 보너스골드
		GameDefine.Define.Instance.save_information();
	}

	static public bool CheckShowAdsVideo() {
		bool isShowAds = true;

		// Example: online with videos enabled but only 100 seconds since the last video gives
		// false, even if an ad is ready.
		isShowAds = Application.internetReachability!=NetworkReachability.NotReachable && GameDefine.Define._isEnableVideo==true;

		// 최소 180초후에 보여지게 한다.
		System.TimeSpan TS	= System.DateTime.Now.Subtract(_LastAdsVideoShowTime);
		if(isShowAds) {
			if(UnityAdsManager.Instance.isReadyVideoAds()==false || TS.TotalSeconds<CONST_SECONDTIME_VIDEO) {
				isShowAds = false;
			}	// end if
		}	// end if
		return isShowAds;
	}	// end CheckShowAds()

	// Update is called once per frame
	void Update () {
		if(m_isShowVideo==false) {
			float prevTimer = m_timerStep;
			m_timerStep += Time.deltaTime;
			// Comparing the previous value makes the advance fire only on the frame the timer
			// crosses 4 seconds.
			if(prevTimer<4.0f && m_timerStep>=4.0f) {
				onNextStage();
			}	// enf if
		}	// end if
	}	// end Update()

	void onNextStage() {
		GameDefine.EGameProgress progress = GameDefine.EGameProgress.PROGRESS_OPEN_MARKET;
		// From stage 99 on, the counter is not incremented. The first time, the next difficulty
		// opens and the stage resets to 0; afterwards it stays at 99. Both cases lead to the
		// ending.
		if(GameDefine.Define._stageno>=99) {
			m_isIncrease = false;
			if(GameDefine.Define._openedDifficult==0) {
				GameDefine.Define._openedDifficult = 1;
				GameDefine.Define._stageno = 0;
				GameEnding._isNotifyOpenNightmareMode = true;
			}else{
				GameDefine.Define._stageno = 99;
			}
			progress = GameDefine.EGameProgress.PROGRESS_ENDING;
		}else if(GameRuns._RaidWaveNo>0) {
			GameRuns._RaidWaveNo = 0;
			progress = GameDefine.EGameProgress.PROGRESS_BEGIN_MINIGAME;
		}
		GameRuns.GetRuns().passGameProgress(progress);
		// Destroying the panel runs OnDisable, so the gold credit and save happen here.
		GameObject.Destroy(gameObject);
	}

	void onClickShowVideo(GameObject go) {
		GameRuns run = GameRuns.GetRuns();
		run.play_wave("button00");
		m_BtnVideo.SetActive(false);
		if(Application.internetReachability==NetworkReachability.NotReachable) {
			UIPanelMessagebox.ShowMessagebox(run.m_camera[0].transform,"If you see the Video, you can get some gold.");
		}else{
			// Restarts the 180-second wait checked for both this and the failed-result panel.
			_LastAdsVideoShowTime = System.DateTime.Now;
			UnityAdsManager.Instance.ShowUnityAdsVedio();
			GameDefine.Define.Instance.SendGoogleAnalytics(new GAEvent("GAME_ACTION","Ads","Video"));
		}
	}

	void onClickNext(GameObject go) {
		GameRuns.GetRuns().play_wave("button00");
		onNextStage();
	}
}
