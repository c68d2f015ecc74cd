using UnityEngine;

/// <summary>
/// The raid warning. When its animation ends the raid wave begins and the panel goes.
/// </summary>
public class UIPanelWarning : MonoBehaviour
{
	SmoothMoves.BoneAnimation m_anim;

	void Awake()
	{
		m_anim = GetComponent<SmoothMoves.BoneAnimation>();
		m_anim.RegisterUserTriggerDelegate(userTriggerEvent);
	}

	void userTriggerEvent(SmoothMoves.UserTriggerEvent evt)
	{
		if (evt.tag == "EndAnimation")
		{
			GameRuns.GetRuns().passGameProgress(GameDefine.EGameProgress.PROGRESS_BEGIN_FIGHT);
			GameRuns.GetRuns().onEventAnimation(200);
		}
	}
}
