/*
 * Plays the logo scene. Awake stores an encrypted device ID once and loads saved data, then Update
 * runs a timed state machine. At 0.1 seconds it plays a sound and, when online, posts build
 * details to a server. The encrypted reply sets the banner and video flags and starts AdMob. After
 * a three-second wait it fades to GameTitle.
 */
using UnityEngine;
using System.Collections;
using System;
public class GameLogo : GameBasic {
	
	//Method : Declare Variables 
	//-------------------- Define Variable --------------------//
	
	public Camera[] m_cameras ;
	public GameObject m_objAdmob ;
	
	//-------------------- Define Variable Finished --------------------//
	
	//-------------------- main Methods of GameMain --------------------//

	void OnApplicationFocus(bool focus)
	{
		if (focus)
		{

		}
	}

	void Awake()
	{
		// The ID is written only when GAMEID is missing, so it stays the same across launches.
		if (!PlayerPrefs.HasKey("GAMEID"))
		{
			string UUID = PushEncryptor.Encrypt(SystemInfo.deviceUniqueIdentifier);
			PlayerPrefs.SetString("GAMEID",UUID);
		}

		GameDefine.Define.Instance.init_purchase();
		GameDefine.Define.Instance.read_information();
	}

	// Use this for initialization
	void Start () {
		GameDefine.Define.Instance.SubmitScreenRatio(m_cameras);
		GameDefine.Define.Instance.SendGoogleAnalytics(new GAEvent("GAME_ACTION","GameLogo"));

		if (m_objAdmob != null)
		{
			m_objAdmob.SetActive(true);
		}
		
	}
	
	// Update is called once per frame
	float	m_timer = 0;
	int		m_state = 0;
	bool	m_started = false;
	void Update () {
		// Keeping the previous timer lets each threshold fire only on the frame where the timer
		// crosses it.
		float last = m_timer ;
		m_timer += Time.smoothDeltaTime;
		
		switch (m_state)
		{
		case 0:
			if (last < 0.1f && m_timer >= 0.1f)
			{
				GameDefine.Define.Instance.PlayWave(m_audioSource,m_audioClips[0]);
				// Offline, state 1 starts with the timer already near 0.1, so the fade comes at
				// 3.0 seconds in total. Online, the state stays 0 until ResourceCheckCallback
				// resets the timer, which gives three full seconds after the reply.
				if(!CheckResourceSign())	{ 
					m_state = 1;
				}
			}
			break;				
		case 1:
			if (last < 3.0f && m_timer >= 3.0f)
			{
				m_state = 2;
				AutoFade.LoadLevel("GameTitle",1.5f,1.5f,Color.black);
			}
			break;
		default:
			break ;
		}

	}

	bool CheckResourceSign() 
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) return false ;
		WWWForm form = new WWWForm();
		form.AddField("deviceType",(int)(GameDefine.Define._OSType));
		form.AddField("gameName",GameDefine.Define._AppName);
		form.AddField("buildNo",GameDefine.Define.BUILD_VERSION);
		WWW www = new WWW("http://www.gamestudio.example/moregame/ResourceCheck.php", form);
		StartCoroutine( ResourceCheckCallback(www) );
		return true ;
	}

	IEnumerator ResourceCheckCallback(WWW www) 
	{
		yield return www ;
		
		string strJson = AESEncryption.AES_decrypt(www.text);
		// The reply counts only with no error and decrypted text containing "result". Otherwise
		// the ad flags keep their earlier values.
		if (www.error == null && strJson.Contains("result"))
		{
			SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(strJson);
			GameDefine.Define._isEnableBanner = Convert.ToBoolean( (string)node["banner"] );
			GameDefine.Define._isEnableVideo = Convert.ToBoolean( (string)node["video"] );

			// Banners are turned off on screens narrower than 800 or shorter than 480, and after
			// any purchase.
			if (Screen.width < 800 || Screen.height < 480 || GameDefine.Define._ispurchase > 0)
			{
				GameDefine.Define._isEnableBanner = false;
			}
			
			if (m_objAdmob != null)
			{
				m_objAdmob.SendMessage("initializeAdMob");
			}
			
			m_state = 1 ;
			m_timer = 0;
		}
		else
		{
			// A failed check still moves to state 1, so the title scene loads either way.
			m_state = 1 ;
			m_timer = 0;
		}
	}

	//-------------------- main Methods of GameMain Finished --------------------//
	
	//-------------------- EventHandler of GameMain --------------------//
	public override void did_fade_end()
	{
		

	}

	//-------------------- EventHandler Finished of GameMain --------------------//
	
}
