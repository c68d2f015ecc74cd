using UnityEngine;

/// <summary>
/// The pause panel; resume hides it and sets the battle running again.
/// </summary>
public class UIPanelPause : MonoBehaviour
{
	public GameObject m_BtnResume;

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_BtnResume, onClickResume);
	}

	void onClickResume(GameObject go)
	{
		gameObject.SetActive(false);
		GameRuns.GetRuns().passGameProgress(GameDefine.EGameProgress.PROGRESS_INFINITY_FIGHT);
	}
}
