/*
 * Runs one battle scene, in either the classic stage mode or the endless hell mode. Start loads
 * the mob tables for the mode and difficulty and places the four hero clients. After two seconds,
 * passGameProgress opens the wave notice or the tutorial. Update drives frameRunning, which does
 * work only in ST_RUNNING: it refreshes the skill cooldown UI and spawns mobs from the apparmobs
 * pool on a real-time regen timer. Once both the pool and the field are empty, it schedules
 * CheckNextBattle, which moves to a raid, the clear window, the next hell wave or the end of the
 * run. The attack methods find mobs by the "Mob" tag, filter them by distance and facing, apply
 * damage and call resetTargets on kills. GetRuns returns whichever instance last ran Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDefine;
using SmoothMoves;

public class GameRuns : GameBasic 
{
	/// <summary>
	/// Cap on live "Mob"-tagged objects as counted by getMobsCount; createStageMob stops the
	/// current batch once 40 are on the field.
	/// </summary>
	public const int MAX_APPEARMOBS = 40;
	/// <summary>
	/// Seconds between soldiers put back into the spawn pool while soldierflag is set after a boss
	/// notice.
	/// </summary>
	public const float BOSSTIME_SOLDIER_TIME = 10f;
	/// <summary>
	/// gamestate holds one of these. frameRunning, onClickPause and onClickSkill act only in
	/// ST_RUNNING.
	/// </summary>
	public enum EState
	{
		ST_NONE,
		ST_WAVENOTIFY,
		ST_RUNNING,
		ST_OVERS,
		ST_ENDING,
		ST_BEGINEND,
		ST_TUTORIAL,
		ST_HELLNOIFY,
		ST_PAUSE,
		ST_RESULT,
		ST_BONUSGAME,
	};
	public enum EWaveMode
	{
		TypeClassic = 0,
		TypeHell,
	}
	/// <summary>
	/// Static, so it carries over between scene loads. Start reads it to pick the stage sheet, land
	/// prefab and music.
	/// </summary>
	public static EWaveMode _Mode;
	
	/// <summary>
	/// Set to the current stage number when the clear window opens.
	/// </summary>
	public static int _ClearStageNo = -1;
	/// <summary>
	/// When nonzero, the next classic fight uses table _RaidWaveNo-1 instead of the stage number.
	/// Awake zeroes it and CheckNextBattle sets it from m_stagemob.raidno.
	/// </summary>
	public static int _RaidWaveNo =0;
	/// <summary>
	/// OnDisable counts this down and shows a full-page ad when it reaches zero, then resets it to
	/// 3. Starting at 2, the first ad comes on the second disable.
	/// </summary>
	public static int _BattleCount = 2;
	private static GameRuns m_instance;
	
	//variables
	
	public AudioSource m_audioBGM; 
	public Camera[] m_camera;	
	
	public GPlayer player;
	public GGuarder guarder;
	public GJupalgae jupalgae;
	public GSaojung saojung;
	
	/// <summary>
	/// Two batch sizes taken from the stage rule crule; createStageMob alternates between them
	/// through createindexs.
	/// </summary>
	int[] createcounts = new int[2];
	
	/// <summary>
	/// Id handed to each spawned enemy, then incremented. It starts at 10, above the hero ids 1 to
	/// 4 used in Start.
	/// </summary>
	int  reviveIdnr = 10;
	float reviveTimer=0f;
	/// <summary>
	/// Grows only while frameRunning is in ST_RUNNING with a nonzero frame time.
	/// </summary>
	double  playtimer = 0;
	int waveidnr=0;
	/// <summary>
	/// Seconds with an empty pool and an empty field. CheckNextBattle is scheduled when this value
	/// crosses the mode's threshold.
	/// </summary>
	float waittimer=0;
	int  createindexs=0;
	/// <summary>
	/// Starts at 0, so the first createStageMob call of a fight spawns at once; after that it holds
	/// the stage's regen interval.
	/// </summary>
	float regentime =0;
	/// <summary>
	/// When set above -1, every spawn uses this mob kind, and regentime becomes huge so only one
	/// batch appears.
	/// </summary>
	public int m_testMobIdnr =-1;
	float msgnonskilltimer = 0;
	int statePause = 0;
	
	GameObject m_panelWaveStart;
	GameObject m_panelWarning;
	GameObject m_panelResultFailed;
	
	[HideInInspector] public int kill_count=0;
	public GameObject m_BtnPause;
	public GameObject[] m_BtnSkill;
	public UIProgressBar[] m_ProgressSkill;
	public GameObject[] m_LockSkill;
	public UILabel[] m_strRemainSkillTime;
	public EState gamestate=GameRuns.EState.ST_NONE;
	/// <summary>
	/// Pool of mob kinds still to spawn, one entry per spawn. Entries are removed at random as mobs
	/// appear.
	/// </summary>
	List<int> apparmobs = new List<int>();
	/// <summary>
	/// Kinds below 33 that have been spawned; after a boss notice, soldiers are drawn back from
	/// this list.
	/// </summary>
	List<int> diemobs = new List<int>();
	public int tutorialcount =0;
	public int isNotifyBoss = 0;
	public int damageno = 0;
	public AntiHackInt clearBonusGold;
	float potentialtimer = 0f;
 
	//0302
	CameraShake    m_cameraShake = new CameraShake();
	public Camera m_mainCamera;
	public GameObject m_tWarning;
	public UILabel m_strTotalGold;
	public GameObject m_movepoint;

	//0322
	public GameObject m_holyGrace;
	public float potentialpower =0f;
	public float warningtimer = 0f;
	public SmoothMoves.BoneAnimation m_attackFocus;
	
	/// <summary>
	/// Filled by getStageMobs in CreateFightInfomation; other code reads it through
	/// GetCurrentStageMob.
	/// </summary>
	iStageMobs m_stagemob = new iStageMobs();
	
	/// <summary>
	/// Picked with Random.Range(0, 7); the upper bound is exclusive, so indices 0 to 6 cover all
	/// seven names.
	/// </summary>
	string[] strdmg = {"damage00","damage01","damage02","damage03","damage04","damage05","damage06"};
	/// <summary>
	/// Six spawn points; both coordinates are doubled where they are used.
	/// </summary>
	Vector2[] revivePoint = {new Vector2( 76, -105 ),new Vector2( 529,-51 ),new Vector2( 949 , -76),new Vector2(112,-689),new Vector2(557,-728),new Vector2(906,-679)};
	/// <summary>
	/// Alternate points for kinds 34 to 39, with only two distinct positions among the six entries.
	/// </summary>
	Vector2[] revivePoint2 = {new Vector2(529,-51),new Vector2(529,-51),new Vector2(949,-76),new Vector2(949,-76),new Vector2(529,-51),new Vector2(949,-76)};
	/// <summary>
	/// Per-batch list of spawn slot indices, drawn without replacement.
	/// </summary>
	List<int> revive = new List<int>();
	
	/// <summary>
	/// These four bounds are taken in Start from the widgets under m_camera[0]. FindBalloonPosition
	/// uses them to map a world position into UI local space.
	/// </summary>
	Vector3 m_boundsScreenMax;
	Vector3 m_boundsScreenMin;
	Vector3 m_boundsWorldMin;
	Vector3 m_boundsWorldMax;
	
	//hell mode
	public UILabel m_strHellCurrentKillNum;
	public UILabel m_strHellTopKillNum;
	public GameObject m_objHellTopKill;
	/// <summary>
	/// Hell wave counter. SetHellModeWaveNo gives its starting offset, and taking it modulo the
	/// table count picks the fight table.
	/// </summary>
	int m_wavenoHell=0;
	/// <summary>
	/// Accumulates toward GGoldMob.MOB_CREATE_TIME, but only while no gold mob countdown is
	/// running.
	/// </summary>
	float m_timer_goldmob=0;
	/// <summary>
	/// Three-second countdown between the gold mob roll succeeding and the mob being created.
	/// </summary>
	float m_timer_goldmobCreate=0;
	public GameObject m_obBalloon;
	public UILabel m_strBalloon;
	public GameObject m_panelPause;
	public GameObject m_panelMain;
	public GameObject m_panelLoading;
	/// <summary>
	/// Zero means no balloon is showing. ShowBalloonMsg ignores new messages while this is nonzero.
	/// </summary>
	float m_timerHideBalloon=0;
	/// <summary>
	/// Real time of the last spawn batch. The regen check uses realtimeSinceStartup, so it is not
	/// scaled by Time.timeScale.
	/// </summary>
	float m_lastMobTime=0;
	
	void OnApplicationPause( bool pauseStatus ) 
	{
	}
	
	public static GameRuns GetRuns() {
		return m_instance;
	}
		
	/// <summary>
	/// Registers the instance, creates the AntiHackInt counters, loads settings and wires the
	/// buttons. All three skill buttons share onClickSkill, which tells them apart by the
	/// GameObject passed in, so m_BtnSkill needs at least three entries.
	/// </summary>
	void Awake() 
	{
		m_instance = this;
		m_coins = new AntiHackInt(0);
		clearBonusGold = new AntiHackInt(0);
				
		GameDefine.Define.Instance.read_option();
		GameDefine.Define.Instance.read_information();
					
		GameDefine.Define.Instance.AddClickEventListener( m_BtnPause, onClickPause);
		GameDefine.Define.Instance.AddClickEventListener( m_BtnSkill[0], onClickSkill);
		GameDefine.Define.Instance.AddClickEventListener( m_BtnSkill[1], onClickSkill);
		GameDefine.Define.Instance.AddClickEventListener( m_BtnSkill[2], onClickSkill);
		
		m_audioBGM.loop = true;
		_RaidWaveNo =0;
		UIPanelResult._JumpClearStageNo = 1;
		m_attackFocus.SetMeshColor(Color.red);
	} 
	
	/// <summary>
	/// Gives hell mode a starting wave offset from the stage reached and the difficulty. For
	/// example, stage number 79 at difficulty 0 gives 1, since only the 50 test passes. At
	/// difficulty 1 with number 85, both early tests pass, then +4 and +4 more, for 10. Classic
	/// mode is left at 0. Start calls this before CMobInfo.initialize, so the offset feeds mob
	/// setup.
	/// </summary>
	private void SetHellModeWaveNo()
	{
		if(_Mode == EWaveMode.TypeHell)
		{
			int no = GameDefine.Define._stageno+1;
			if(no >= 50 ||GameDefine.Define._openedDifficult>0)
				m_wavenoHell++;
			if(no >= 80 ||GameDefine.Define._openedDifficult>0)
				m_wavenoHell++;
				
			if(GameDefine.Define._openedDifficult>0)
			{
				m_wavenoHell+=4;
				if(no >= 20)	m_wavenoHell++;
				if(no >= 40)	m_wavenoHell++;
				if(no >= 60) 	m_wavenoHell++;
				if(no >= 80)	m_wavenoHell++;
			}
		}
	}
	/// <summary>
	/// The balloon stays up for 5 seconds; Update counts the timer down and calls HideBalloonMsg.
	/// </summary>
	public void ShowBalloonMsg(string strMsg)
	{
		if(m_timerHideBalloon == 0)
		{
			m_strBalloon.text = strMsg;
			m_timerHideBalloon = 5;
			m_obBalloon.SetActive(true);
			FindBalloonPosition();
		}
	}
	public void HideBalloonMsg()
	{
		m_timerHideBalloon = 0;
		m_obBalloon.SetActive(false);
	}
	/// <summary>
	/// Projects the guarder's position through the main camera into screen space, then into the UI
	/// camera's world space. It then rescales that point from the absolute bounds to the relative
	/// bounds with GetRatePer/GetRateValue and adds offsets of 10 and 170. Update calls this every
	/// frame so the balloon follows the guarder.
	/// </summary>
	void FindBalloonPosition()
	{
		if(m_obBalloon.activeSelf)
		{			
			Vector3 screenPos = m_mainCamera.WorldToScreenPoint(guarder.transform.localPosition);
			screenPos = m_camera[0].ScreenToWorldPoint(screenPos);
			float rate_x = GameDefine.Define.Instance.GetRatePer(m_boundsWorldMin.x, m_boundsWorldMax.x, screenPos.x);
			float rate_y = GameDefine.Define.Instance.GetRatePer(m_boundsWorldMin.y, m_boundsWorldMax.y, screenPos.y);
			screenPos.x = GameDefine.Define.Instance.GetRateValue(m_boundsScreenMin.x, m_boundsScreenMax.x, rate_x) + 10;
			screenPos.y = GameDefine.Define.Instance.GetRateValue(m_boundsScreenMin.y, m_boundsScreenMax.y, rate_y) + 170;
			screenPos.z = 0;
			m_obBalloon.transform.localPosition = screenPos;		
		}
	}
	
	AntiHackInt m_coins;
	/// <summary>
	/// Coins earned in this run only; the gold label shows Define._coin plus this amount.
	/// </summary>
	public int GetCoins()
	{
		return coins;
	}
	
	public double GetPlayTime()
	{
		return playtimer;
	}
	/// <summary>
	/// Called through Invoke by name two seconds after Start. A classic run with no "isPrologue"
	/// pref goes to the tutorial instead of the wave notice.
	/// </summary>
	private void BeginRunsWave()
	{
		GameDefine.EGameProgress progress = (_Mode == EWaveMode.TypeClassic ? GameDefine.EGameProgress.PROGRESS_NOTIFY_WAVE : GameDefine.EGameProgress.PROGRESS_NOTIFY_HELLMODE);
		if(_Mode == EWaveMode.TypeClassic && PlayerPrefs.GetInt("isPrologue", 0) == 0)
			progress = GameDefine.EGameProgress.PROGRESS_TUTORIAL;
		
		passGameProgress( progress);
	}
	
	public override void ResponseMessagebox( bool isYes )
	{
	}
	
	public int GetWavenoHell()
	{
		return m_wavenoHell;
	}
	
	/// <summary>
	/// In hell mode the count is also copied to Define._hell_killno and shown on the kill label.
	/// </summary>
	public void KilledEnemy( GEnemy enemy )
	{
		kill_count++;
		if(_Mode == EWaveMode.TypeHell)
		{
			GameDefine.Define._hell_killno = kill_count;
			m_strHellCurrentKillNum.text = kill_count+"KILL";
		}
	}
		
	public iStageMobs GetCurrentStageMob()
	{
		return m_stagemob;
	}
	
	/// <summary>
	/// Reads and writes through m_instance, the static instance, not through this.
	/// </summary>
	private int coins {
		get
			{
				return m_instance.m_coins.Int;
			}
		set
			{
				m_instance.m_coins.Int = value;
			}
	}
	
	/// <summary>
	/// Hell mode doubles the award: 15 gold adds 30.
	/// </summary>
	public void GettingGold( int gold)
	{
		if(_Mode ==EWaveMode.TypeClassic)
			coins += gold;
		else
			coins += gold*2;
		m_strTotalGold.text = (GameDefine.Define._coin+coins).ToString();
			
		GetRuns().play_wave("cointake");
	}
	void Start() {
		SetHellModeWaveNo();
		
		// In classic mode the sheet is indexed by _openedDifficult, so only 0 and 1 are valid
		// here; hell mode has its own sheet.
		string[]	strSheetNames = new string[] {"Data/stage_normal", "Data/stage_nightmare"};
		CStageMobs.Instance.readStageCreateMobs((_Mode == EWaveMode.TypeClassic) ? strSheetNames[GameDefine.Define._openedDifficult] : "Data/stagehell");
		CMobInfo.Instance.initialize(m_wavenoHell);
		
		// The land prefab is only created if the scene has none. Its name uses the mode number in
		// two digits: classic loads Land00, hell loads Land01.
		GameObject land = GameObject.FindWithTag("Land");	
		if(land == null )
		{
			Instantiate( Resources.Load("Prefabs/Land" + string.Format("{0:00}", (int)_Mode)));
		}		
		m_strHellCurrentKillNum.gameObject.SetActive(_Mode==EWaveMode.TypeHell);
		m_objHellTopKill.SetActive(_Mode==EWaveMode.TypeHell);
		GameDefine.Define.Instance.PlayBGM(m_audioBGM, _Mode==EWaveMode.TypeHell ? "Snd/mob" : "Snd/bgm00");
		m_strHellCurrentKillNum.text = "0KILL";
		m_strHellTopKillNum.text = GameDefine.Define._topkillno+" KILL";
		
		GStage.Instance.loadObstacleFile();		
		
		guarder.gameObject.SetActive(true);
		jupalgae.gameObject.SetActive(true);
		saojung.gameObject.SetActive(true);
		
		
		// Heroes get ids 1 to 4; spawned enemies start at 10.
		player.create_client(string.Empty, 1, 1050, -900 );
		guarder.create_client(string.Empty, 2, 1050, -760 );
		jupalgae.create_client(string.Empty, 3, (int)GJupalgae._StartPosition.x, (int)GJupalgae._StartPosition.y );
		saojung.create_client(string.Empty, 4, (int)GSaojung._StartPosition.x, (int)GSaojung._StartPosition.y );
		
		//skill lock
		if(GameDefine.Define._Hero0MagicStickLv == 0){
			m_BtnSkill[1].collider.enabled = false;
			m_ProgressSkill[1].value=0;
			m_LockSkill[1].SetActive(true);
		}
		if(GameDefine.Define._Hero0BunsinLv == 0)
		{
			m_BtnSkill[2].collider.enabled = false;
			m_ProgressSkill[2].value=0;	
			m_LockSkill[2].SetActive(true);
		}
		if(GameDefine.Define._Hero1HolyGraceLv < 1){
			m_holyGrace.SetActive(false);
		}
		
		GameDefine.Define.Instance.SubmitScreenRatio(m_camera);
		
		reviveIdnr = 10;
		playtimer=0;
		
		m_strTotalGold.text = GameDefine.Define._coin.ToString();
		
		GameDefine.Define.Instance.PlayBGM(m_audioBGM, null);
		Invoke("BeginRunsWave", 2.0f);
		
		GameDefine.Define.Instance.SendGoogleAnalytics(new GAEvent("GAME_ACTION", "GameBattle", "Diff: " + GameDefine.Define._openedDifficult + ", Stage: " + GameDefine.Define._stageno));
			
		// Relative and absolute bounds of the UI camera's widgets, kept for FindBalloonPosition.
		Bounds b =NGUIMath.CalculateRelativeWidgetBounds(m_camera[0].transform);
		m_boundsScreenMax = b.max;
		m_boundsScreenMin = b.min;
		Bounds c = NGUIMath.CalculateAbsoluteWidgetBounds(m_camera[0].transform);
		m_boundsWorldMin = c.min;
		m_boundsWorldMax = c.max;
		
	}
	void  OnDestroy()
	{
	}
	/// <summary>
	/// For non-purchasers with banners enabled, the banner is hidden while the battle is active.
	/// </summary>
	void  OnEnable()
	{
		if(GameDefine.Define._ispurchase == 0 && GameDefine.Define._isEnableBanner){
			if(AdMobManager.Instance!=null)
			     AdMobManager.Instance.HideAdMob();
		}
	}
	void  OnDisable()
	{
		if(GameDefine.Define._ispurchase == 0 && GameDefine.Define._isEnableBanner)
		{
			if((--_BattleCount)<=0)
			{
				_BattleCount =3;
				if(AdMobManager.Instance!=null)
				    AdMobManager.Instance.ShowFullPageAd();
			}
		}
	}
	
	public float GetPotentialtimer()
	{
		return potentialtimer;
	}

	//wave process
	public void SetSoldierflag(bool isFlag)
	{
		soldierflag = isFlag;
	}
	
	/// <summary>
	/// Starts a fight: clears soldierflag and waittimer, fills the spawn pool and stamps
	/// m_lastMobTime. regentime keeps its value from the previous fight, so only the first fight's
	/// first batch is immediate.
	/// </summary>
	void initBeginFight( int fightno)
	{
		gamestate = GameRuns.EState.ST_RUNNING;
		player.disableNormalAtk = false;
		
		soldierflag = false;
		if (guarder.chp > 0)
			guarder.setAction("idle00");
		waittimer=0;
		CreateFightInfomation(fightno);
		m_lastMobTime = Time.realtimeSinceStartup;
	}
	public int GetCurrentWaveNo()
	{
		return waveidnr;
	}
	/// <summary>
	/// Single entry point for scene progress. Some cases switch gamestate; others only open panels
	/// or load scenes, and onEventAnimation later closes the notice and warning panels.
	/// </summary>
	public void passGameProgress(GameDefine.EGameProgress nextState)
	{
		switch ( nextState)
		{
			case GameDefine.EGameProgress.PROGRESS_NOTIFY_WAVE:
				gamestate =GameRuns.EState.ST_WAVENOTIFY;
				// Wave number shown to the player is the 0-based stage number plus one.
				waveidnr = GameDefine.Define._stageno+1;
				kill_count=0;
				damageno =0;
			
				UIPanel panel = GameDefine.Define.Instance.CreateUIPanel( m_camera[0].transform, "Panel/PanelWaveStart", Vector3.zero, Vector3.one);
				if( panel != null )
				{
					m_panelWaveStart = panel.gameObject;
					m_panelWaveStart.GetComponent<UIPanelWaveStart>().initialize(false, waveidnr );
				}
				break;
			case GameDefine.EGameProgress.PROGRESS_BEGIN_FIGHT:
				if(_Mode== EWaveMode.TypeClassic)
				{
					int fightno = GameDefine.Define._stageno;
					// Raid example: raidno 5 sets _RaidWaveNo to 5, so fight table 4 is used.
					if(_RaidWaveNo>0)		fightno =_RaidWaveNo-1;
					initBeginFight( fightno);
				}else
				{
					// Hell waves wrap around the tables: with 10 tables, m_wavenoHell 12 uses
					// table 2.
					initBeginFight( m_wavenoHell%CStageMobs.Instance.m_arrMobs.Count);
				}
				break;
			
			case GameDefine.EGameProgress.PROGRESS_TEXT_WARNING:
				UIPanel warningPanel = GameDefine.Define.Instance.CreateUIPanel( m_camera[0].transform, "Panel/PanelWarning", Vector3.zero, Vector3.one);
				if(warningPanel != null)
				{
					m_panelWarning = warningPanel.gameObject;
				}
				break;
			
			case GameDefine.EGameProgress.PROGRESS_BEGIN_MINIGAME:
				GameDefine.Define.Instance.CreateUIPanel( m_camera[0].transform, "Panel/PanelBonusGame", Vector3.zero, Vector3.one);
				break;
				
			case GameDefine.EGameProgress.PROGRESS_OPEN_MARKET:
				AutoFade.LoadLevel("GameLobby", 1.5f, 1.5f, Color.black);
				break;
				
			case GameDefine.EGameProgress.PROGRESS_ENDING:
				AutoFade.LoadLevel("GameEnding", 1.5f, 1.5f, Color.black);
				break;
				
			case GameDefine.EGameProgress.PROGRESS_CLEARWINDOW:
				player.setAction("idle00");
				jupalgae.setAction("idle00");
				saojung.setAction("idle00");
				
				_ClearStageNo = GameDefine.Define._stageno;
				GameDefine.Define.Instance.CreateUIPanel( m_camera[0].transform, "Panel/PanelResult", Vector3.zero, Vector3.one);
				break;
				
			case GameDefine.EGameProgress.PROGRESS_TUTORIAL:				
				GameDefine.Define.Instance.CreateUIPanel( m_camera[0].transform, "Panel/PanelTutorial", Vector3.zero, Vector3.one);
				gamestate = GameRuns.EState.ST_TUTORIAL;
				break;
				
			case GameDefine.EGameProgress.PROGRESS_NOTIFY_HELLMODE:
				gamestate = GameRuns.EState.ST_HELLNOIFY;
				
				UIPanel panelHell = GameDefine.Define.Instance.CreateUIPanel( m_camera[0].transform, "Panel/PanelWaveStart", Vector3.zero, Vector3.one);
				if( panelHell != null )
				{
					m_panelWaveStart = panelHell.gameObject;
					m_panelWaveStart.GetComponent<UIPanelWaveStart>().initialize(true, 0);
				}
				break;
			case GameDefine.EGameProgress.PROGRESS_INFINITY_FIGHT:
				gamestate = GameRuns.EState.ST_RUNNING;
				break;
				
		}
	}
	/// <summary>
	/// Builds the spawn pool from the stage table. For example, regenidnr[3]=2 and regenidnr[7]=1
	/// give the pool [3,3,7], and a boss number adds one more entry. If getStageMobs fails, the
	/// pool stays empty, so frameRunning moves toward the next battle as soon as the field is
	/// clear.
	/// </summary>
	void CreateFightInfomation(int fightno)
	{
		apparmobs.Clear();
		diemobs.Clear();
		
		createindexs=0;
		
		if( CStageMobs.Instance.getStageMobs( fightno, ref m_stagemob) == false)
			return;
		createcounts[0] = m_stagemob.crule[0];
		createcounts[1] = m_stagemob.crule[1];
		
		clearBonusGold.Int =m_stagemob.clearBonus;
		
		for( int i=0; i<GameDefine.Define.MAX_MOBS; i++ )
		{
			if( m_stagemob.regenidnr[i] > 0 )
			{
				int idnr = i;
				for( int j=0; j<m_stagemob.regenidnr[i]; j++ )//regen count apply
				{
					apparmobs.Add( idnr );
				}
			}
		}
		
		if(m_stagemob.bossno>0){
			apparmobs.Add( m_stagemob.bossno );	
		}	
	}
	
	/// <summary>
	/// Code 100 closes the wave start panel and 200 the warning panel; 300 opens the failure result
	/// that matches the mode.
	/// </summary>
	public void onEventAnimation(int intValue)
	{
		if( intValue == 100 )
		{
			if(m_panelWaveStart != null )
			{
				Destroy(m_panelWaveStart);
				m_panelWaveStart = null;
			}
		}else  if( intValue == 200 )
		{
			if(m_panelWarning != null )
			{
				Destroy(m_panelWarning);
				m_panelWarning = null;
			}
		}else  if( intValue == 300 )
		{
			GameDefine.Define.Instance.CreateUIPanel( m_camera[0].transform, _Mode==EWaveMode.TypeHell ? "Panel/PanelResultFailedHell" : "Panel/PanelResultFailed", Vector3.zero, Vector3.one);
			
		}
	}
	/// <summary>
	/// Pause is only accepted from ST_RUNNING. ST_PAUSE makes frameRunning return early.
	/// </summary>
	private void onClickPause(GameObject go )
	{
		if (gamestate != EState.ST_RUNNING) return;
		gamestate = EState.ST_PAUSE;
		m_panelPause.SetActive(true);
	}
	/// <summary>
	/// Button i sets player.state from skillStates[i] and plays the matching sound. It disables the
	/// button and zeroes its progress and cooldown; frameRunning re-enables it once
	/// GetCooltimeValue reaches 1.
	/// </summary>
	private void onClickSkill(GameObject go )
	{
		if (gamestate != EState.ST_RUNNING || player.chp <= 0) return;
		int[] skillStates = new int[] {4, 3, 5};
		string[] skillSounds = new string[] {"tonado", "bigatk", "bunsin"};
		for( int i=0; i<3; i++)
		{
			if(go == m_BtnSkill[i])
			{
				m_BtnSkill[i].collider.enabled = false;
				m_ProgressSkill[i].value = 0;
				player.setCoolTime(i, 0f);
				player.SetMoveEnable(false);
				player.setAction("skill" + i.ToString("D2"));
				player.state = skillStates[i];
				play_wave(skillSounds[i]);
				break;
			}
		}
	}
	/// <summary>
	/// actid indexes the heroes in the order player, guarder, jupalgae, saojung, so it must be 0 to
	/// 3.
	/// </summary>
	public GMeteo createBossSkill_Meteo(int actid, GEnemy atker)
	{
		GClient[] clients = new GClient[] {player, guarder, jupalgae, saojung};
		GameObject bsmagic = Instantiate( Resources.Load("Prefabs/Bossattack") ) as GameObject;	
		GMeteo meteo = bsmagic.GetComponent<GMeteo>();
		meteo.create_meteo( string.Empty, GClient.IDNR_METEO, (int)clients[actid].transform.localPosition.x,
															 (int)clients[actid].transform.localPosition.y,
															 clients[actid],
															 (int)atker.atkp);
		return meteo;
	}
	/// <summary>
	/// A mob is hit if it is within rangeNorm+8 or is the actor's current target, and within 90
	/// degrees of the actor's facing. When the actor's cdmgp is -1, a normal attack on a boss, or
	/// one weaker than a third of the mob's max HP, leaves mob.cdmgp alone; anything else sets it
	/// to mdmgp. For example, 90 attack power against 300 max HP is below 100, so cdmgp is left
	/// alone. A kill (ret 1) clears army targets. One hit effect is drawn 10 units below the
	/// actor's target.
	/// </summary>
	public void didAttackEnemys( GClient acttor, bool isEft, bool isSnd , bool isNormalAtk = true)
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
		bool ok=false;
			
		for( int i=0; i<objs.Length; i++)
		{
			GEnemy mob = objs[i].GetComponent<GEnemy>();
			float len = GMath.Instance.GetLength(acttor.transform.localPosition, mob.transform.localPosition);
			if(len > acttor.rangeNorm+8 && acttor.GetEnemyTarget() != mob) continue;
			
			m_vPosition1 = acttor.GetVectorDirection();
			m_vPosition2 = mob.transform.localPosition-acttor.transform.localPosition;

			float angle = GMath.Instance.ToDegree(GMath.Instance.GetAngleCGPoints( m_vPosition1, m_vPosition2));
			if(Mathf.Abs(angle)>90.0f)continue;
			
			if(acttor.cdmgp == -1) {
				if(isNormalAtk && (acttor.attPower < mob.getMaxHP()/3.0f || mob.GetisBossEnemy() >0))
				{
				}else
					mob.cdmgp = mob.mdmgp;
				//apply coolDown-------------------------------------------
			}
			
			int ret = mob.setDamagePoint (acttor);
			if(ret == 1)
			{
				resetTargets(mob);
			}
			ok=true;
		}
		if(ok && acttor.GetEnemyTarget() !=null ) 
		{
			string atkef = "Hitef"+UnityEngine.Random.Range(0, 3).ToString("D2");
			if(acttor.idnr ==saojung.idnr) atkef ="Hero03AtkEffect";
			if(isEft) 
			{
				Vector3 pos = acttor.GetEnemyTarget().transform.localPosition;
				pos.y -=10;
				addAnimateEffect(atkef, GObject.EF_ANIMATE, pos, "hitef");
			}
		}
		if(isSnd && ok) play_wave(strdmg[UnityEngine.Random.Range(0, 7)]);
	}
	
	/// <summary>
	/// Skill hits compare truncated integer distances against skilllength, and the facing test is
	/// optional. Non-kill hits always copy mdmgp into cdmgp when the actor's cdmgp is -1 and get
	/// their own effect. The sound plays if any mob was in range.
	/// </summary>
	public void didAttackEnemysToSkill( GClient acttor, bool isEft, bool isSnd, float skilllength, bool isDirection)
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
		bool ok=false;
		for( int i=0; i<objs.Length; i++)
		{
			
			GEnemy mob = objs[i].GetComponent<GEnemy>();
			int len = (int)GMath.Instance.GetLength(acttor.transform.localPosition, mob.transform.localPosition);
			if(len > (int)skilllength) continue;
			
			if(isDirection){
				m_vPosition1 = acttor.GetVectorDirection();
				m_vPosition2 = mob.transform.localPosition-acttor.transform.localPosition;
				float angle = GMath.Instance.ToDegree(GMath.Instance.GetAngleCGPoints( m_vPosition1, m_vPosition2));
				if(Mathf.Abs(angle)>90.0f)continue;
			}

			int ret = mob.setDamagePoint (acttor);
			if(ret ==1)
			{
				resetTargets(mob);
			}else
			{
				if(acttor.cdmgp == -1) {
					mob.cdmgp = mob.mdmgp;
				}
				if(isEft) 
				{
					string atkef = "Hitef"+UnityEngine.Random.Range(0, 3).ToString("D2");
					if(acttor.idnr ==saojung.idnr) atkef ="Hero03AtkEffect";
					Vector3 pos = mob.transform.localPosition;
					pos.y -=10;
					addAnimateEffect(atkef, GObject.EF_ANIMATE, pos, "hitef");
				}
			}
			ok=true;
		}
		if(isSnd && ok) play_wave(strdmg[UnityEngine.Random.Range(0, 7)]);
	}
	/// <summary>
	/// The area is centred on the actor's target rather than the actor, so the actor must have a
	/// target. ok is only set when isEft is true, so the hit sound plays only together with
	/// effects.
	/// </summary>
	public void didAttackEnemysToRange( GClient acttor, bool isEft, float atklength, bool isNormalAtk = true)
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
		Vector3 pos1 = acttor.GetEnemyTarget().transform.localPosition;
		bool ok=false;
		for( int i=0; i<objs.Length; i++)
		{
			GEnemy mob = objs[i].GetComponent<GEnemy>();
			float len = GMath.Instance.GetLength(pos1, mob.transform.localPosition);
			if(len > atklength) continue;
			
			int ret = mob.setDamagePoint (acttor);
			if(ret ==1)
			{
				resetTargets(mob);
			}else
			{
				if(acttor.cdmgp == -1) {
					if(isNormalAtk && (acttor.attPower < mob.getMaxHP()/3.0f || mob.GetisBossEnemy() >0))
					{
					}else
						mob.cdmgp = mob.mdmgp;
					//apply coolDown-------------------------------------------
				}
				
				if(isEft) 
				{
					ok = true;
					string atkef = "Hitef"+UnityEngine.Random.Range(0, 3).ToString("D2");
					if(acttor.idnr ==saojung.idnr) atkef ="Hero03AtkEffect";
					Vector3 pos = mob.transform.localPosition;
					pos.y -=10;
					addAnimateEffect(atkef, GObject.EF_ANIMATE, pos, "hitef");
				}
			}
		}
		if(ok) play_wave(strdmg[UnityEngine.Random.Range(0, 7)]);
	}
	
	public void setWarningtimer(float t){
		warningtimer = t;
		m_tWarning.SetActive(true);
	}
	/// <summary>
	/// Starts the guarder's potential-power window from the table entry for the current level.
	/// Update counts it down and sets potentialpower while it runs.
	/// </summary>
	public void setPontentialPower()
	{
		if(GameDefine.Define._Hero1PotenPowerLv > 0)
			potentialtimer = GGuarder._PotenPower[GameDefine.Define._Hero1PotenPowerLv].keeptime;
	}
	
	/// <summary>
	/// Scans every "Army"-tagged client. Those whose target has the killed enemy's idnr get
	/// CheckTargetDestroy, and the return value tells whether any did.
	/// </summary>
	public bool resetTargets(GEnemy enemy )
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Army");
		bool ok=false;
		for( int i=0; i<objs.Length; i++)
		{
			GClient army = objs[i].GetComponent<GClient>();

			if(army.GetEnemyTarget() !=null && army.GetEnemyTarget().idnr == enemy.idnr)
			{
				army.CheckTargetDestroy(enemy);
				ok =true;
			}
		}
		return ok;
	}

	public void RunCameraShake(int type)
	{
		m_cameraShake.initialize(m_mainCamera, type);	
	}
	
	void InvokeNotifyHellOpen()
	{
		UIPanelMessagebox.ShowMessagebox( GetRuns().m_camera[0].transform,Localization.Get("Hellkey"));
	}
	public void OpenHellModeNotify()
	{
		Invoke("InvokeNotifyHellOpen", 2);
	}
    
	/// <summary>
	/// A completed, unskipped video opens the reward panel under the UI camera and starts it
	/// through SendMessage("initialize").
	/// </summary>
	public override void UnityAdsVideoCompleted (bool skipped)
	{
		bool completed = !skipped;
		if( completed ) 
		{
			GameObject go = Instantiate( Resources.Load("Panel/PanelAdsReward") ) as GameObject;	
			go.transform.parent = GetRuns().m_camera[0].transform;			
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(0,0,0);
							
			go.SetActive( true );
			go.SendMessage("initialize");
		}
	}
	public override void did_fade_end()
	{
	}
	
	//hell mode
	void CreateGoldMobCheck()
	{
		if(m_timer_goldmobCreate ==0)	m_timer_goldmob += Time.deltaTime;
		
		if(m_timer_goldmob >= GGoldMob.MOB_CREATE_TIME)
		{
			m_timer_goldmob=0;
			
			if(Random.Range(0,100) < 50)
			{
				play_wave("goldbat");
				m_timer_goldmobCreate = 3;
				
				if(PlayerPrefs.GetInt("TutorialGoldBat", 0) == 0)
				{
					Time.timeScale = 0;
					PlayerPrefs.SetInt("TutorialGoldBat", 1);
					GameDefine.Define.Instance.CreateUIPanel(m_camera[0].transform, "Panel/PanelTutorialGoldBat", Vector3.zero, Vector3.one);
				}
			}
		}
		if(m_timer_goldmobCreate >0)
		{
			m_timer_goldmobCreate -=Time.deltaTime;
			if(m_timer_goldmobCreate <=0)
			{
				m_timer_goldmobCreate = 0;
				m_timer_goldmob=0;
				
				int rand = Random.Range(0,6);
				
				Vector2 npos = revivePoint[rand];
				GameObject mmob = Instantiate( Resources.Load("Prefabs/M39") ) as GameObject;	
				GGoldMob gmob = mmob.GetComponent<GGoldMob>();
				gmob.create_client((int)npos.x*2, (int)npos.y*2);
			}
		}
	}
		
	//player	
	bool soldierflag = false;
	float soldiertimer = 0;
	/// <summary>
	/// Spawns at most one batch per regen interval, measured in real time. A batch draws up to
	/// createcounts[createindexs] random kinds from the pool, stopping at 40 live mobs or an empty
	/// pool. Slots come from 30 entries cycling through 0 to 5, drawn without replacement, so each
	/// spawn point is used at most five times per batch.
	/// </summary>
	void createStageMob(float et)
	{
		reviveTimer = Time.realtimeSinceStartup - m_lastMobTime;
		if( reviveTimer > regentime )
		{
			regentime = m_stagemob.regentime;
			reviveTimer = 0;
			m_lastMobTime = Time.realtimeSinceStartup;
			if(m_testMobIdnr >-1)
				regentime = 10000000f;
			revive.Clear();
			for(int i=0; i<30; i++)	revive.Add(i%6);
				
			for( int i=0; i<createcounts[createindexs]; i++)
			{
				if(getMobsCount() >= GameRuns.MAX_APPEARMOBS)
				{
					break;
				}
					
				if(apparmobs.Count < 1)
				{
					break;			
				}
				int mobidnr = 1;
				int range = apparmobs.Count;
				int rand2 = Random.Range(0, range);
				int kind = 0;
				string mobname="M"+kind.ToString("D2");
				if(range>0) {
					kind = apparmobs[rand2];
					if(m_testMobIdnr>-1)
						kind = m_testMobIdnr;
					mobname="M"+kind.ToString("D2");
					apparmobs.RemoveAt(rand2);
					mobidnr = kind;
					
	
					// Only kinds below 33 are recorded for later soldier re-adds; higher kinds,
					// such as boss numbers, are not.
					if( mobidnr < 33 ){ 
						diemobs.Add(mobidnr);}
					
				}
				
				int rand3 = Random.Range(0, revive.Count);
				int rand = revive[rand3];
				
				GameObject mmob = Instantiate( Resources.Load("Prefabs/"+mobname) ) as GameObject;	
				GEnemy enemy = mmob.GetComponent<GEnemy>();
				enemy.kind = kind;
				// Kinds 34 to 39 use the alternate point table; all others use revivePoint.
				if(mobidnr >=34 && mobidnr <=39)
					enemy.create_client(mobname, reviveIdnr++, (int)revivePoint2[rand].x*2, (int)revivePoint2[rand].y*2);
				else
					enemy.create_client(mobname, reviveIdnr++, (int)revivePoint[rand].x*2, (int)revivePoint[rand].y*2);
					
				revive.RemoveAt(rand3);
			}
			// Batch sizes alternate: crule {3,5} gives 3, 5, 3, and so on. When the second count
			// is 0, every batch uses the first.
			createindexs = (createindexs==0? 1:0);
			if(createcounts[createindexs] ==0) createindexs = 0;
		
		}
	}
	
	/// <summary>
	/// Runs in every state. The warning, potential-power and balloon timers tick here, while the
	/// battle logic is gated inside frameRunning.
	/// </summary>
	void Update() {
		FindBalloonPosition();
		frameRunning(Time.deltaTime);
		if(warningtimer > 0){
			warningtimer-= Time.deltaTime;
			if(warningtimer<0) { warningtimer=0; m_tWarning.SetActive(false);}
		}
		if(potentialtimer >0){
			potentialtimer-=Time.deltaTime;
			if(potentialtimer<0) potentialtimer = 0;
		}
		//pantance power 발동 일 경우만 증가
		if(GameDefine.Define._Hero1PotenPowerLv>0)
			potentialpower = (potentialtimer>0? GGuarder._PotenPower[GameDefine.Define._Hero1PotenPowerLv].att*0.01f : 0f);
		if(m_timerHideBalloon > 0)
		{
			m_timerHideBalloon -=Time.deltaTime;
			if(m_timerHideBalloon <=0)
			{
				HideBalloonMsg();
			}
		}
	}
	
	void LateUpdate()
	{
		
	}

	/// <summary>
	/// Empties the pool and hits every mob with a 100000-attack player. waittimer is preset so the
	/// clear comes sooner: 0.5 s in classic (2.5 of 3) and the full 1 s in hell. Zeroing raidno
	/// sends classic mode to the clear window instead of a raid.
	/// </summary>
	public void TempClearGame(int jumpNum)
	{
		
		apparmobs.Clear();
		
		player.atkp = 100000;
		
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
		for( int i=0; i<objs.Length; i++)
		{
			GEnemy mob = objs[i].GetComponent<GEnemy>();
			mob.setDamagePoint (player);
		}

		waittimer = _Mode==EWaveMode.TypeHell ? 0 : 2.5f;
		m_stagemob.raidno=0;
	}
	
	/// <summary>
	/// A guarder that has finished going down ends the run: game-over music, a game-over animation
	/// at the player's position with z -13, the player hidden, and the score saved.
	/// </summary>
	private void frameRunning(float et)
	{	
		if( et == 0 || gamestate != GameRuns.EState.ST_RUNNING ) return;
		playtimer += Time.deltaTime;
		
		if(guarder!=null && guarder.isEndDown())
		{
			guarder.SetEndDown(false);
			gamestate = GameRuns.EState.ST_OVERS;
			
			m_audioBGM.Stop();
			GameDefine.Define.Instance.PlayBGM(m_audioBGM, "Snd/overgame");
			
			m_audioBGM.loop = false;
			
			Vector3 pos = player.transform.localPosition;
			pos.z = -13;
			GameObject amga = Instantiate( Resources.Load("Prefabs/GameOverAnim")) as GameObject;
			amga.transform.localPosition = pos;
			player.mAnim.gameObject.SetActive(false);
			player.m_shadow.SetActive(false);
			
			saveScore();
			return;
		}else
		{
			if(player ==null)
				return;
		}
		
		// A full bar hides its label and is skipped. Otherwise the bar follows the cooldown, and
		// the label shows truncated remaining seconds: max 10 with 3.7 elapsed gives "6".
		for( int i=0; i<3; i++)
		{
			if(m_ProgressSkill[i].value >=1.0f)
			{
				if(m_strRemainSkillTime[i].gameObject.activeSelf)
					m_strRemainSkillTime[i].gameObject.SetActive(false);
				continue;
			}
			
			m_ProgressSkill[i].value = player.GetCooltimeValue( i);
			if( m_ProgressSkill[i].value >= 1.0f)
			{
				m_ProgressSkill[i].value = 1.0f;
				m_BtnSkill[i].collider.enabled = true;
			}
			
			bool isvalue = (i==0 || (i>0 && !m_LockSkill[i].activeSelf));
			if( !m_strRemainSkillTime[i].gameObject.activeSelf && isvalue)
				m_strRemainSkillTime[i].gameObject.SetActive(true);
			
			if(m_strRemainSkillTime[i].gameObject.activeSelf)
			{
				float fs =player.getCoolmaxs(i) - player.getCoolTime( i);
				int cooltime = (int)fs;
				m_strRemainSkillTime[i].text = cooltime.ToString();
			}			
		}
		
		if(apparmobs.Count >0)
		{
			CreateGoldMobCheck();
			createStageMob( et );		
		}else{
			GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
			if( objs.Length <= 0 )
			{
				float oldtime = waittimer;
				waittimer += et;
				float cwtime = (_Mode==EWaveMode.TypeHell ? 1 : 3);
				// The crossing test fires only in the frame waittimer passes the threshold, so
				// CheckNextBattle is invoked once per clear; initBeginFight sets waittimer back to
				// 0.
				if( oldtime < cwtime && waittimer >=cwtime )
				{
					player.SetMoveEnable(false);
					player.setAction(player.ConvertAnimName("idle"));
					if (guarder.chp > 0)
						guarder.setAction("idle00");
					
					reviveTimer =0;
					
					float delay = _Mode==EWaveMode.TypeHell ? 0.5f : 3.0f;
					
					Invoke( "CheckNextBattle", delay);
				}
			}else
			{
				CreateGoldMobCheck();
			}
			
		}
		
		// isNotifyBoss is public and set elsewhere. It is handled once here, opening the boss
		// panel and enabling soldier re-adds.
		if(isNotifyBoss>0){
			isNotifyBoss = 0;
			soldierflag = true;
			
			UIPanel panel = GameDefine.Define.Instance.CreateUIPanel( m_camera[0].transform, "Panel/PanelBossAppear", Vector3.zero, Vector3.one);
			if( panel != null )
			{
				panel.SendMessage("initialize", m_stagemob.bossno);
			}
		}
		// Every 10 seconds a recorded kind goes back into the pool, which makes apparmobs nonempty
		// again so spawning resumes.
		if(soldierflag) 
		{
			soldiertimer +=Time.deltaTime;
			if(soldiertimer > BOSSTIME_SOLDIER_TIME){
				soldiertimer = 0;
				apparmobs.Add(diemobs[UnityEngine.Random.Range(0, diemobs.Count)]);
			}
		}

		if(m_cameraShake != null) m_cameraShake.update();
	}
	
	// Both ends of a run save; the top kill count is kept in hell mode only.
	private void saveScore()
	{
		if(_Mode == EWaveMode.TypeHell)
		{
			GameDefine.Define._hell_killno = kill_count;
			if(kill_count > GameDefine.Define._topkillno)
			{
				UIPanelResultFailedHell._isNewTopScore = true;
				GameDefine.Define._topkillno = kill_count;
			}else
			{
				UIPanelResultFailedHell._isNewTopScore = false;
			}
		}
		GameDefine.Define.Instance.save_information();
	}
	
	/// <summary>
	/// Classic mode goes to a raid warning if the stage has a raid, or to the clear window
	/// otherwise. Hell mode advances the wave, and each time the counter wraps to table 0 it either
	/// ends the run or re-runs CMobInfo.initialize. With 10 tables, reaching 10 reinitializes and
	/// reaching 20 ends the run.
	/// </summary>
	private void CheckNextBattle()
	{
		if(_Mode== EWaveMode.TypeClassic)
		{		
			if(m_stagemob.raidno >0)//Raid
			{
				_RaidWaveNo = m_stagemob.raidno;
				m_stagemob.raidno = 0;
				passGameProgress(GameDefine.EGameProgress.PROGRESS_TEXT_WARNING );
			}else
				passGameProgress(GameDefine.EGameProgress.PROGRESS_CLEARWINDOW);
		}else
		{
			//infinity wave
			m_wavenoHell++;
			int curWave = m_wavenoHell%CStageMobs.Instance.m_arrMobs.Count;
			if(curWave == 0)
			{
				if(m_wavenoHell >= (CStageMobs.Instance.m_arrMobs.Count*2)){
					gamestate = GameRuns.EState.ST_OVERS;
					saveScore();
					GameDefine.Define.Instance.CreateUIPanel( m_camera[0].transform, "Panel/PanelResultFailedHell", Vector3.zero, Vector3.one);
					return;
				}
				
				CMobInfo.Instance.initialize(m_wavenoHell);
			}
			passGameProgress(GameDefine.EGameProgress.PROGRESS_BEGIN_FIGHT);
		}
	}

	
	/// <summary>
	/// Counts by tag on every call, and createStageMob calls it once per spawn attempt.
	/// </summary>
	int getMobsCount()
	{
		return GameObject.FindGameObjectsWithTag("Mob").Length;
	}
	
	public void addAnimateEffect(string path, int type, Vector3 pos, string anim)
	{
		// Paths containing a dot are ignored. Otherwise the prefab is created at pos with z
		// lowered by 2.
		if(path.Contains(".")) return;
		pos.z -=2;
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/"+path), pos, Quaternion.identity);
	}
	
	/// <summary>
	/// Working vectors shared by the directional attack methods for the facing test.
	/// </summary>
	private Vector3 m_vPosition1 = new Vector3();
	private Vector3 m_vPosition2 = new Vector3();
}
