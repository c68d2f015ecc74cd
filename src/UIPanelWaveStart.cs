using UnityEngine;

/// <summary>
/// The wave notice. When its animation ends the fight begins and the panel goes.
/// </summary>
public class UIPanelWaveStart : MonoBehaviour
{
	public UILabel m_strWave;

	SmoothMoves.BoneAnimation m_anim;

	void Awake()
	{
		m_anim = GetComponent<SmoothMoves.BoneAnimation>();
		m_anim.RegisterUserTriggerDelegate(userTriggerEvent);
	}

	public void initialize(bool isHell, int waveNo)
	{
		m_strWave.text = isHell ? "HELL MODE" : "WAVE " + waveNo;
	}

	void userTriggerEvent(SmoothMoves.UserTriggerEvent evt)
	{
		if (evt.tag == "EndAnimation")
		{
			GameRuns.GetRuns().passGameProgress(GameDefine.EGameProgress.PROGRESS_BEGIN_FIGHT);
			GameRuns.GetRuns().onEventAnimation(100);
		}
	}
}
