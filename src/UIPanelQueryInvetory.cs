/*
 * Consumes queued Google purchases one at a time behind the lobby loading indicator: Start sends
 * the first consume request, and each ResultConsumeProduct call handles one result, then sends the
 * next request or deactivates the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelQueryInvetory : MonoBehaviour {
	public static List<GooglePurchase> _Purchases = new List<GooglePurchase>();

	void Awake () {
	
	}

	void OnDisable(){
		_Purchases.Clear();
		GameLobby.GetLobby ().m_loading.SetActive (false);
	}

	void Start () {
		// With nothing queued the panel hides itself at once, and OnDisable still clears the queue
		// and turns the indicator off.
		if(_Purchases.Count==0) {
			gameObject.SetActive(false);
			return;
		}
		GameLobby.GetLobby ().m_loading.SetActive (true);
		GoogleIAB.consumeProduct(_Purchases[0].productId);
		_Purchases.RemoveAt(0);
	} // end Start()
	
	// Update is called once per frame
	void Update () {

	}

	public void ResultConsumeProduct(bool isSuccess,string productID) {
		if(isSuccess) {
			GameObject state = GameObject.FindWithTag("GameState");
			GameLobby lobby = state.GetComponent<GameLobby>();
			if(lobby!=null) {
				lobby.processPurcaseProduct(productID);
			}
		}else{
			UIPanelMessagebox.ShowMessagebox(GameLobby.GetLobby().m_cameras[0].transform,"Purchase Failed!\nPlease restart game.");
		}

		if(_Purchases.Count>0) {
			GoogleIAB.consumeProduct(_Purchases[0].productId);
			_Purchases.RemoveAt(0);
		}else{
			gameObject.SetActive(false);
		}
	}
}
