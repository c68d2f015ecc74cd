/*
 * Runs the title screen, which shows a blinking prompt, then a menu of game modes and an options
 * panel whose toggles are kept in Define. Awake publishes the static instance, reads options and
 * saved information, hides the menu and wires every button. Start sets the lock and disabled
 * markers from Define's flags and starts the music. Clicking the prompt swaps it for the menu, and
 * mode buttons set GameRuns._Mode before fading to the next scene.
 */
using UnityEngine;
using GameDefine;

public class GameTitle : GameBasic {


	public Camera[] m_cameras;

	public GameObject m_BtnPressAnyTab;
	public GameObject m_BtnOption;
	public GameObject m_BtnNormalGame;
	public GameObject m_BtnHellGame;
	public GameObject m_BtnMoreGame;
	public UISprite m_pressanyTab;

	public GameObject m_objMain;
	public GameObject m_objHellLock;

	public UILabel m_strVersion;
	public UISprite m_modeSprite;

	private float m_timePressAnyTab = 0;

	public GameObject m_panelOption;
	public GameObject m_BtnOptionEffSound;
	public GameObject m_BtnOptionBGM;
	public GameObject m_BtnOptionBattery;
	public GameObject m_BtnHideOptionPanel;

	public GameObject m_objDisableBGM;
	public GameObject m_objDisableEffSound;
	public GameObject m_objDisableBattery;

	static GameTitle m_instance;
	public static GameTitle GetTitle()
	{
		return m_instance;
	}
	void Awake()
	{
		m_instance = this;
		// These reads happen in Awake, so Start sees whatever values they leave in Define.
		Define.Instance.read_option();
		Define.Instance.read_information();

		// The menu stays hidden until the prompt is clicked.
		m_objMain.SetActive( false);


		Define.Instance.AddClickEventListener (m_BtnPressAnyTab, onClickPressAnyTab);
		Define.Instance.AddClickEventListener (m_BtnNormalGame, onClickPlayGame);
		Define.Instance.AddClickEventListener (m_BtnHellGame, onClickHellGame);
		Define.Instance.AddClickEventListener (m_BtnMoreGame, onClickMoreGame);

		Define.Instance.AddClickEventListener (m_BtnOption, onClickOption);

		Define.Instance.AddClickEventListener (m_BtnOptionEffSound, onClickOptionEffSound);
		Define.Instance.AddClickEventListener (m_BtnOptionBGM, onClickOptionBGM);
		Define.Instance.AddClickEventListener (m_BtnOptionBattery, onClickOptionBattery);
		Define.Instance.AddClickEventListener (m_BtnHideOptionPanel, onClickHideOptionPanel);
	}

	void Start()
	{
		Define.Instance.SubmitScreenRatio (m_cameras);	

		Define.Instance.PlayBGM( m_audioSource, null);

		// The lock overlay shows while _hellgate is 0, the same test onClickHellGame uses.
		m_objHellLock.SetActive( Define._hellgate == 0);

		m_objDisableBGM.SetActive( !Define._enablemusic);
		m_objDisableEffSound.SetActive( !Define._enablesound);
		m_objDisableBattery.SetActive( !Define._enablebattery);

		m_strVersion.text = "Ver 1.06";

		// An _openedDifficult of 0 picks "title_normal", and any other value picks "title_hard".
		m_modeSprite.spriteName = Define._openedDifficult == 0 ? "title_normal": "title_hard";
	}

	void OnDestroy()
	{

	}

	void Update()
	{
		// A deltaTime of zero, as when the time scale is zero, freezes the blink.
		if( Time.deltaTime == 0)
		{
			return;
		}

		if( m_pressanyTab.gameObject.activeSelf)
		{
			m_timePressAnyTab += Time.deltaTime;
			if( m_timePressAnyTab > 0.5f)
			{
				m_timePressAnyTab = 0.0f;
			}
			// The timer wraps just after 0.5 s. Alpha is 1 below 0.4 and 0 from there until the
			// wrap, so the prompt shows for 0.4 s and hides for about 0.1 s.
			m_pressanyTab.alpha = (m_timePressAnyTab >= 0.4f)?0:1;
		}

	}

	public override void ResponseMessagebox( bool isYes)
	{

	}

	public override void did_fade_end()
	{

	}


	void onClickPressAnyTab(GameObject go)
	{
		// Once the prompt is hidden, further clicks on this button do nothing.
		if( m_pressanyTab.gameObject.activeSelf == false)
		{
			return;
		}
		play_wave("button00");

		m_pressanyTab.gameObject.SetActive(false);
		m_objMain.SetActive(true);

	}

	void onClickOption(GameObject go)
	{
		play_wave("button00");
		m_panelOption.SetActive(true);
	}

	void onClickPlayGame(GameObject go)
	{
		play_wave("button00");
		GameRuns._Mode = GameRuns.EWaveMode.TypeClassic;
		// If "isPrologue" is missing or 0, the game goes to the prologue, and any positive value
		// goes to the lobby.
		if(PlayerPrefs.GetInt("isPrologue",0)>0){
			AutoFade.LoadLevel("GameLobby", 1.5f, 1.5f, Color.black);
		}else{
			AutoFade.LoadLevel("GamePrologue", 1.5f, 1.5f, Color.black);
		}
	}

	void onClickHellGame(GameObject go)
	{

		if( Define._hellgate == 0)
		{
			// While locked, the handler only plays a refusal sound and shows the localized
			// "Hellready" message, and the mode stays unchanged.
			play_wave("click_none");
			UIPanelMessagebox.ShowMessagebox( m_cameras[0].transform, Localization.Get("Hellready"));
			return;
		}

		
		play_wave("button00");
		GameRuns._Mode = GameRuns.EWaveMode.TypeHell;
		
		AutoFade.LoadLevel("GameRuns", 1.5f, 1.5f, Color.black);
	}

	void onClickMoreGame(GameObject go)
	{
		play_wave("button00");
		Define.Instance.CreateUIPanel( m_cameras[0].transform, "Panel/PanelMoreGame", Vector3.zero, Vector3.one);
	}

	void onClickOptionEffSound(GameObject go)
	{
		// Each option toggle flips its flag, updates the disabled marker and saves at once.
		Define._enablesound = !Define._enablesound;
		m_objDisableEffSound.SetActive( !Define._enablesound);
		play_wave("button00");
		Define.Instance.save_option();

	}
	void onClickOptionBGM(GameObject go)
	{
		Define._enablemusic = !Define._enablemusic;
		m_objDisableBGM.SetActive( !Define._enablemusic);

		// The music also stops or restarts immediately, not just on the next scene.
		if( Define._enablemusic == false)
		{
			this.m_audioSource.Stop();
		}else{
			Define.Instance.PlayBGM( m_audioSource, null);
		}

		play_wave("button00");
		Define.Instance.save_option();
	}
	void onClickOptionBattery(GameObject go)
	{
		play_wave("button00");
		Define._enablebattery = !Define._enablebattery;
		m_objDisableBattery.SetActive( !Define._enablebattery);
		// This call runs after the flip, so it sees the new battery setting.
		Define.Instance.setTargetFrameRate();
		Define.Instance.save_option();
	}
	void onClickHideOptionPanel(GameObject go)
	{
		// Closing saves nothing because each toggle has already saved.
		m_panelOption.SetActive(false);
	}

}
