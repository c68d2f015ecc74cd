/*
 * Ending scene: each Next click advances the m_sprite panels, and after the last one it shows a
 * one-time notice or fades to the title.
 */
using UnityEngine;

public class GameEnding : GameBasic 
{
	public AudioSource m_bgm;
	
	public GameObject[]	m_sprite;
	public Camera[]	m_cameras;
	
	public GameObject	m_BtnNext;
	public GameObject	m_BtnExit;
	public GameObject	m_objNotic;

	private float m_timer = 0;
	private int m_step = 0;
	private float m_timer_ending = 0;

	public static bool _isNotifyOpenNightmareMode = false;
	
	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext, onClickNext);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnExit, onClickExit);
	}
	
	void Start () 
	{
		GameDefine.Define.Instance.SubmitScreenRatio(m_cameras);
		GameDefine.Define.Instance.PlayBGM(m_bgm, null);
	}
	
	void OnDestroy()
	{

	}
	
	void Update () 
	{
		if (Time.deltaTime == 0)
			return;

	}

	public override void ResponseMessagebox(bool isYes)
	{
		// Only Yes on a message box with attribute 100 returns to the title.
		if (isYes && UIPanelMessagebox._attribut == 100)
		{
			AutoFade.LoadLevel("GameTitle", 1.5f, 1.5f, Color.black);
		}
	}
	
	void onClickNext(GameObject go)
	{
		// Steps 0 and 1 swap the current sprite for the next one, and step 2 shows sprite 3
		// without hiding sprite 2. Step 3 either shows the notice once, clearing the static flag,
		// or exits. From step 4 on, clicks do nothing.
		if (m_step < 2) {
			play_wave();

			m_sprite[m_step].SetActive(false);

			m_timer = 0;
			m_step++;

			m_sprite[m_step].SetActive(true);
		}else if (m_step == 2) {
			play_wave();

			m_timer = 0;
			m_step++;
			m_sprite[3].SetActive(true);
		}else if (m_step == 3) {
			play_wave();

			m_timer = 0;
			m_step++;

			if (_isNotifyOpenNightmareMode)
			{	
				_isNotifyOpenNightmareMode = false;

				m_objNotic.SetActive(true);
				play_wave("Notice");
			}else
			{
				onClickExit(m_BtnExit);
			}
		}
	}
	
	void onClickExit(GameObject go)
	{
		AutoFade.LoadLevel("GameTitle", 1.5f, 1.5f, Color.black);
	}
	
}
