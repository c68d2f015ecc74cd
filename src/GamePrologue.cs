using UnityEngine;

public class GamePrologue :  GameBasic
{
	
	//Method : Declare Variables 
	//-------------------- Define Variable --------------------//

	public AudioSource		m_bgm;
	public GameObject[]		m_objScene;
	public GameObject[]		m_BtnNext;

	public GameObject		m_bannerTop;

	int						m_step = 0 ;

	//-------------------- Define Variable Finished --------------------//
	
	//-------------------- main Methods of GameMain --------------------//
	void Awake()
	{
		GameDefine.Define.Instance.read_option();
		GameDefine.Define.Instance.read_information();

		m_objScene[0].SetActive(true);
		m_objScene[1].SetActive(false);

		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext[0],onClickNext);
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext[1],onClickNext);
	}
	
	// Use this for initialization
	void Start () 
	{
		GameDefine.Define.Instance.PlayBGM(m_bgm,null);
		SetObjectPositionFromBanner();
	}
	
	
	void OnDestroy()
	{

	}
	// Update is called once per frame
	void Update () {
		// Zero delta time means the game is paused, so nothing updates.
		if (Time.deltaTime == 0.0f) return ;
		
	}
	//-------------------- main Methods of GameMain Finished --------------------//
	
	
	//-------------------- Util Methods of GameMain --------------------//
	void SetObjectPositionFromBanner()
	{
		// The banner shows only when it is enabled and nothing has been purchased.
		bool		IsAD = (GameDefine.Define._isEnableBanner && 
						GameDefine.Define._ispurchase == 0);

		if (IsAD == true)
		{
			// Moves the top area down 60 units to clear the banner.
			m_bannerTop.transform.localPosition = new Vector3(0.0f, -60.0f ,0.0f);
		}
		else
		{
			m_bannerTop.transform.localPosition = Vector3.zero;
		}
	}
	//-------------------- Public Methods Finished --------------------//
	
	//-------------------- EventHandler of GameMain --------------------//

	void onClickNext(GameObject go)
	{
		GameDefine.Define.Instance.PlayWave(m_audioSource,m_audioClips[0]);
		// The first click swaps scene 0 for scene 1. The second click loads the game. Step 2
		// ignores further clicks during the fade.
		if (m_step == 0)
		{
			m_objScene[0].SetActive(false);
			m_objScene[1].SetActive(true);
			m_step = 1;
		}
		else if (m_step == 1)
		{
			m_step = 2;
			AutoFade.LoadLevel("GameRuns",1.5f,1.5f,Color.black);
		}
	}

	//-------------------- EventHandler Finished of GameMain --------------------//
}
