/*
 * Runs a step-by-step tutorial in which m_step indexes the m_BtnStep pages. A page is shown with
 * time frozen, and a click either turns to the next page or resumes play and spawns a harmless
 * enemy; Update pauses again once the next page's condition is met. Finishing step 6 stores the
 * prologue flag and destroys the panel, and OnDisable then sets the coins, saves and passes to the
 * wave notice.
 */
using UnityEngine;

public class UIPanelTutorial : MonoBehaviour {
	public GameObject m_BtnNext0;
	public GameObject m_BtnNext1;
	public GameObject m_BtnNext2;
	public GameObject m_BtnNext3;
	public GameObject m_BtnNext4;
	public GameObject m_BtnNext5;
	public GameObject m_BtnNext6;
	public GameObject[] m_BtnStep;
	public GameObject m_BtnNoticRotat;
	public GameObject m_ObjNoticRotat;

	private int m_step;
	private int m_atkcount;
	/// <summary>
	/// Seconds of step-6 fighting before the rotate notice can appear; it counts down only while an
	/// enemy exists, and onClickNoticRotat resets it to 8.
	/// </summary>
	private float m_timerNormAtk = 6.0f;

	void Awake() {
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext0,	onClickNext);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext1,	onClickNext);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext2,	onClickNext);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext3,	onClickNext);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext4,	onClickNext);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext5,	onClickNext);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext6,	onClickNext);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNoticRotat,	onClickNoticRotat);
	}

	// Use this for initialization
	void Start () {
		// With timeScale 0, Time.deltaTime is 0, so the step-6 timer below also stops while a page
		// is shown.
		Time.timeScale = 0.0f;
		m_BtnStep[m_step].SetActive(true);
		GPlayer._isEnableMove = false;
	}

	void OnDisable() {
		GPlayer._isEnableMove = true;
		// Assigned, not added, so any earlier coin total is replaced by 100.
		GameDefine.Define._coin = 100;
		GameDefine.Define.Instance.save_information();
		GameRuns.GetRuns().passGameProgress(GameDefine.EGameProgress.PROGRESS_NOTIFY_WAVE);
	}

	// Update is called once per frame
	void Update () {
		GameRuns run = GameRuns.GetRuns();

		if(m_step==2) {
			GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
			if(mobs.Length>0) {
				float length = GMath.Instance.GetLength(mobs[0].transform.localPosition,run.guarder.transform.localPosition);
				// Step 2's page appears, with time frozen, whenever the first enemy found is
				// within 350 units of the guarder.
				if(length<350.0f) {
					Time.timeScale = 0.0f;
					m_BtnStep[m_step].SetActive(true);
				}
			}
		}else if(m_step==4 || m_step==6) {
			GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
			if(mobs.Length==0) {
				Time.timeScale = 0.0f;
				m_BtnStep[m_step].SetActive(true);
			}
			if(m_step==6 && mobs.Length>0) {
				m_timerNormAtk -= Time.deltaTime;
				if(m_timerNormAtk<=0.0f) {
					if(run.player.state==GPlayer.EState.ATK) {
						// Once the timer has run out, the second consecutive attack frame makes
						// the count 2, so the range check runs on every second frame of a held
						// attack.
						if(++m_atkcount>1) {
							m_atkcount = 0;
							float length = GMath.Instance.GetLength(run.player.transform.localPosition,mobs[0].transform.localPosition);
							if(length<=run.player.rangeNorm+10.0f) {
								Time.timeScale = 0.0f;
								m_ObjNoticRotat.SetActive(true);
							}
						}
					}
				}
			}
			if(run.player.state!=GPlayer.EState.ATK) {
				m_atkcount = 0;
			}
		}

		bool isMovePlayer = true;
		// Movement stays off through step 2 and while any step page is showing.
		if(m_step<=2) {
			isMovePlayer = false;
		}else{
			for(int i=0;i<m_BtnStep.Length;i++) {
				if(m_BtnStep[i].activeSelf) {
					isMovePlayer = false;
					break;
				}
			}
		}
		GPlayer._isEnableMove = isMovePlayer;
		// Guarder health is refilled every frame, so it cannot be lost during the tutorial.
		run.guarder.chp = run.guarder.mhp;
	}

	void NextStep() {
		Time.timeScale = 0.0f;
		m_BtnStep[m_step].SetActive(false);
		m_step++;
		m_BtnStep[m_step].SetActive(true);
	}

	void OnGUI () {
		GUI.Label(new Rect(50.0f,50.0f,200.0f,30.0f),"state : " + m_step);
	}

	void onClickNext(GameObject go) {
		GameRuns.GetRuns().play_wave("button00");
		if(m_step==6) {
			Time.timeScale = 1.0f;
			m_step++;
			PlayerPrefs.SetInt("isPrologue",1);
			GameObject.Destroy(gameObject);
		}else if(m_step==1 || m_step==5) {
			Time.timeScale = 1.0f;
			m_BtnStep[m_step].SetActive(false);
			if(m_step==5) {
				GameRuns.GetRuns().player.disableNormalAtk = true;
			}
			m_step++;
			GameObject obMob = GameObject.Instantiate(Resources.Load("Prefabs/M00")) as GameObject;
			GEnemy mob = obMob.GetComponent<GEnemy>();
			mob.kind = 0;
			mob.create_client("M00",11,500,-400);
			// Zero attack and 10 health make the spawned enemy only a target.
			mob.atkp = 0.0f;
			mob.chp = mob.mhp = 10.0f;
		}else if(m_step==3) {
			Time.timeScale = 1.0f;
			m_BtnStep[m_step].SetActive(false);
			m_step++;
		}else{
			Time.timeScale = 0.0f;
			m_BtnStep[m_step].SetActive(false);
			m_step++;
			m_BtnStep[m_step].SetActive(true);
		}
		UIEventListener._OnClickEnabledTime = 0.0f;
	}

	void onClickNoticRotat(GameObject go) {
		Time.timeScale = 1.0f;
		m_ObjNoticRotat.SetActive(false);
		m_timerNormAtk = 8.0f;
	}
}
