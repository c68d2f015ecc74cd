using UnityEngine;

/// <summary>
/// The pause panel; time stops while it is shown, and resume hides it and sets the battle running again.
/// </summary>
public class UIPanelPause : MonoBehaviour
{
	public GameObject m_BtnResume;

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_BtnResume, onClickResume);
	}

	void OnEnable()
	{
		Time.timeScale = 0.0f;
	}

	void onClickResume(GameObject go)
	{
		Time.timeScale = 1.0f;
		gameObject.SetActive(false);
		GameRuns.GetRuns().passGameProgress(GameDefine.EGameProgress.PROGRESS_INFINITY_FIGHT);
	}
}
