/*
 * Shows the hell-mode result with this run's kill count, gold and the stored top score. It credits
 * the run's gold and saves in Start, and lets the player retry hell mode or go back to the title.
 */
using UnityEngine;

public class UIPanelResultFailedHell : MonoBehaviour {
	/// <summary>
	/// Set outside this panel; OnDisable resets it so the badge appears for one result only.
	/// </summary>
	static public bool _isNewTopScore = false;

	public GameObject m_BtnGoTitle;
	public GameObject m_BtnRetry;
	public GameObject m_newTopScore;
	public UILabel m_strCurKillCount;
	public UILabel m_strCurGetGold;
	public UILabel m_strTopScore;

	void Awake() {
		GameDefine.Define.Instance.AddClickEventListener(m_BtnRetry,	onClickRetry);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnGoTitle,	onClickGoTitle);
	}

	void Start() {
		m_newTopScore.SetActive(_isNewTopScore);
		GameRuns run = GameRuns.GetRuns();
		m_strCurKillCount.text	= GameDefine.Define._hell_killno.ToString();
		m_strCurGetGold.text		= run.GetCoins().ToString();
		m_strTopScore.text		= GameDefine.Define._topkillno.ToString();
		GameDefine.Define._coin += run.GetCoins();
		GameDefine.Define.Instance.save_information();

		if(AdMobManager.Instance!=null) {
			bool isEnableShowBanner = GameDefine.Define._isEnableBanner && GameDefine.Define._ispurchase==0;
			if(isEnableShowBanner) {
				AdMobManager.Instance.ShowAdMob ();	// admob 배너를 보여준다.
			}
		}
	}

	void OnDisable() {
		_isNewTopScore = false;
	}

	void onClickGoTitle(GameObject go) {
		GameRuns.GetRuns().play_wave("button00");
		AutoFade.LoadLevel("GameTitle",1.5f,1.5f,Color.black);
	}

	void onClickRetry(GameObject go) {
		GameRuns.GetRuns().play_wave("button00");
		// Mode is set before the scene load so the reloaded run starts in hell mode.
		GameRuns._Mode = GameRuns.EWaveMode.TypeHell;
		AutoFade.LoadLevel("GameRuns",1.5f,1.5f,Color.black);
	}
}
