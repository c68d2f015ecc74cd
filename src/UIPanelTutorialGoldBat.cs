using UnityEngine;

/// <summary>
/// The gold bat notice, shown with the game frozen; closing it lets time run again.
/// </summary>
public class UIPanelTutorialGoldBat : MonoBehaviour
{
	public GameObject m_BtnClose;

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_BtnClose, onClickClose);
	}

	void onClickClose(GameObject go)
	{
		Time.timeScale = 1.0f;
		Destroy(gameObject);
	}
}
