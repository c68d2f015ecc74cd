using UnityEngine;

/// <summary>
/// The bonus panel after a raid; next goes on to the market.
/// </summary>
public class UIPanelBonusGame : MonoBehaviour
{
	public GameObject m_BtnNext;

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_BtnNext, onClickNext);
	}

	void onClickNext(GameObject go)
	{
		GameRuns.GetRuns().passGameProgress(GameDefine.EGameProgress.PROGRESS_OPEN_MARKET);
		Destroy(gameObject);
	}
}
