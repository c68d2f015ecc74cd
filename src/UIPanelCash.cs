using UnityEngine;

/// <summary>
/// The gold shop: buy button i asks the store for product i. The remove-ads note shows only until
/// something has been bought.
/// </summary>
public class UIPanelCash : MonoBehaviour
{
	public GameObject[] m_BtnBuy;
	public GameObject m_strRemoveADCash;

	void Awake()
	{
		for (int i = 0; i < m_BtnBuy.Length; i++)
		{
			GameDefine.Define.Instance.AddClickEventListener(m_BtnBuy[i], onClickBuy);
		}
	}

	void OnEnable()
	{
		m_strRemoveADCash.SetActive(GameDefine.Define._ispurchase == 0);
	}

	void onClickBuy(GameObject go)
	{
		for (int i = 0; i < m_BtnBuy.Length; i++)
		{
			if (go == m_BtnBuy[i])
			{
				GameLobby.GetLobby().SendPurchaseEvent(i);
				break;
			}
		}
	}
}
