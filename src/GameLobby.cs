/*
 * Runs the lobby scene. Awake registers the singleton and loads saved data, Start asks Google Play
 * for owned purchases, and a buy sends a product ID to GoogleIAB while a loading overlay is shown.
 * Results come back through success_purchase, failed_purchase and success_queryinventory_purchase,
 * which credit coins through purchase_coin and hide the overlay. Message boxes are told apart by
 * attribute codes: 200 is the review prompt raised in did_fade_end and 201 is the quit prompt
 * raised in Update, and ResponseMessagebox answers both.
 */
using UnityEngine;
using System;

public class GameLobby :  GameBasic
{
	
	//Method : Declare Variables 
	//-------------------- Define Variable --------------------//
	static GameLobby m_instance;
	public Camera[] m_cameras ;
	public AudioSource m_bgm;
	
	public GameObject m_BtnQueryInventory;
	public GameObject m_loading ;
	public GameObject[] m_objPurchaseListener;
	public UIPanelLobby m_panelLobby;
	
	/// <summary>
	/// Set only once a query is actually sent, so an offline start leaves it false.
	/// </summary>
	bool m_isQueryInventory = false;

	//-------------------- Define Variable Finished --------------------//

	//-------------------- main Methods of GameMain --------------------//

	public static GameLobby GetLobby()
	{
		return m_instance;
	}
	void Awake()
	{
		m_instance = this ;

		GameDefine.Define.Instance.read_option();
		GameDefine.Define.Instance.read_information();
	
		// Element 0 is the Android listener and element 1 the iOS one, and only the one matching
		// the running OS is left active.
		if (m_objPurchaseListener.Length>0)
		{
			m_objPurchaseListener[0].SetActive(GameDefine.Define._OSType == GameDefine.ETYPE_OS.ANDROID);
			m_objPurchaseListener[1].SetActive(GameDefine.Define._OSType == GameDefine.ETYPE_OS.IOS);
		}

		GameDefine.Define.Instance.AddClickEventListener(m_BtnQueryInventory,onClickQueryInventory);
	}


	
	// Use this for initialization
	void Start () {
		GameDefine.Define.Instance.SubmitScreenRatio(m_cameras);
		CheckPurchase_QueryInventory();
		GameDefine.Define.Instance.PlayBGM(m_bgm, "Snd/upgrade");
		GameDefine.Define.Instance.SendGoogleAnalytics(new GAEvent("GAME_ACTION","GameLobby"));
	}
	
	void OnEnable()
	{
		if (m_BtnQueryInventory!=null)
		{
			// Stays hidden until success_queryinventory_purchase reports at least one owned
			// purchase.
			m_BtnQueryInventory.SetActive(false);	
		}
	}
	
	void OnDisable()
	{

	}
	// Update is called once per frame
	void Update () {
		// deltaTime is zero while Time.timeScale is zero, so input and BGM fading pause then.
		if (Time.deltaTime == 0.0f) return ;

		if (Input.GetKeyUp(KeyCode.Q) || Input.GetKeyUp(KeyCode.Escape))
		{
			// Attribute 201 marks this as the quit prompt, and ResponseMessagebox quits the app on
			// Yes.
			UIPanelMessagebox.ShowMessagebox(m_cameras[0].transform,"Are you sure quit?", UIPanelMessagebox.Type.YesNo,gameObject,201);
			return ;
		}
		update_bgmfade( m_bgm );
		
	}
	//-------------------- main Methods of GameMain Finished --------------------//

	
	//-------------------- Util Methods of GameMain --------------------//
	
	public void SendPurchaseEvent(int index)
	{
		bool useIAP = false;
		if (useIAP)
		{
			purchase_coin(index) ;
		}
		else
		{
			m_loading.SetActive( true );
			string details = string.Format("Gold: {0}",index);
			GameDefine.Define.Instance.SendGoogleAnalytics(new GAEvent (
				"GAME_ACTION","BuyCash",details));

			// The index must be valid in _arrInAppProducts, because processPurcaseProduct later
			// maps the returned ID back to this index to pick the coin amount.
			string productID = GameDefine.Define._arrInAppProducts[index];
			
			GoogleIAB.purchaseProduct(productID);
		
			GoogleIABEventListener._ProductID = productID ;
		}
	}

	void purchase_coin(int index)
	{
		// Coin amounts follow the order of _arrInAppProducts, so index 2 adds 90000 coins.
		int[] arrcoin = new int[5]{15000,33000,90000,195000,450000};
		// Any purchase marks the player as paying, which also drops the banner and its reserved
		// space.
		GameDefine.Define._ispurchase = 1 ;
		play_wave("movecoin");

		GameDefine.Define._coin += arrcoin[index];
		m_panelLobby.UpdateLabel();
		AdMobManager.Instance.HideAdMob();
		m_panelLobby.SetObjectPositionFromBanner();

		UIPanelCash cashPanel = GameObject.FindObjectOfType<UIPanelCash>();
		if (cashPanel != null) {
			cashPanel.m_strRemoveADCash.SetActive(false);		
		}
			
		GameDefine.Define.Instance.save_information();
	}

	public void processPurcaseProduct(string productID)
	{
		// An ID with no match credits nothing but still clears the loading overlay.
		for (int i = 0 ; i < GameDefine.Define._arrInAppProducts.Count ; ++i)
		{
			if (GameDefine.Define._arrInAppProducts[i] == productID)
			{
				purchase_coin(i);
				break;
			}
		}
		
		remove_loadingbar();
	}
	
	void CheckPurchase_QueryInventory()
	{
		if (m_isQueryInventory) return ;
		
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			GoogleIAB.queryInventory (GameDefine.Define._arrInAppProducts.ToArray());
			m_isQueryInventory = true ;
		}
	}

	public void success_queryinventory_purchase(System.Collections.Generic.List<GooglePurchase> purchases)
	{
		// Replaces the shared list read by the inventory panel instead of appending, so repeated
		// results add no duplicate entries.
		UIPanelQueryInvetory._Purchases.Clear();
		foreach( GooglePurchase purchase in purchases )
		{
			UIPanelQueryInvetory._Purchases.Add(purchase);
		}
		
		m_BtnQueryInventory.SetActive(UIPanelQueryInvetory._Purchases.Count>0);
	}
	
	public override void success_purchase(bool isSuccess, string productID)
	{
		if (isSuccess)
		{
			processPurcaseProduct(productID);
		}
		else
		{
			UIPanelMessagebox.ShowMessagebox(m_cameras[0].transform,"Purchase Failed!\nPlease restart game.");
		}
		remove_loadingbar();
	}
	public override void failed_purchase(string message)
	{
		remove_loadingbar();
	}
	void remove_loadingbar()
	{
		m_loading.SetActive( false );
	}
	
	//-------------------- Public Methods Finished --------------------//
	//-------------------- EventHandler of GameMain --------------------//
	public override void ResponseMessagebox(bool isYes)
	{
		if (isYes)
		{
			// On Yes to the review prompt, grants 2000 coins, saves, and opens the store page.
			// Setting _isreview to 1 stops did_fade_end from asking again.
			if (UIPanelMessagebox._attribut == 200)
			{
				GameDefine.Define._isreview = 1 ;
				GameDefine.Define._coin += 2000;
				GameDefine.Define.Instance.save_information();
				m_panelLobby.UpdateLabel();
				GameDefine.Define.Instance.ConnectReviewPage_Android( GameDefine.Define.app_bundle_idnr );
			}
			else if (UIPanelMessagebox._attribut == 201)
			{
				Application.Quit();
			}
		}
	}

	public override void did_fade_end()
	{
		// Example: after stage 19 is cleared, n is 20, so a player who has not reviewed is asked.
		// Any n of 10, 20, 30 and so on triggers it. The reset to -1 below makes n 0 on the next
		// fade, so the check fails until the value is set again.
		int n = GameRuns._ClearStageNo+ 1;
		if (n >= 10 && (n % 10) == 0 && GameDefine.Define._isreview == 0)
		{
			UIPanelMessagebox.ShowMessagebox(m_cameras[0].transform,Localization.Get("Review"),UIPanelMessagebox.Type.YesNo,gameObject,200);
		}
		GameRuns._ClearStageNo = -1;
	}

	void onClickQueryInventory(GameObject go)
	{
		GameDefine.Define.Instance.CreateUIPanel(m_cameras[0].transform,"Panel/PanelQueryInvetory",Vector3.zero,Vector3.one);

		m_BtnQueryInventory.SetActive(false);
	}

	void onClickExitLobby(GameObject go)
	{
		AutoFade.LoadLevel("GameRuns",1.5f,1.5f,Color.black) ;
	}
	
	//-------------------- EventHandler Finished of GameMain --------------------//
}
