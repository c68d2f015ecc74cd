using UnityEngine;

/// <summary>
/// The game-over animation; at its end the failed panel opens.
/// </summary>
public class GameOverAnim : MonoBehaviour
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
			GameRuns.GetRuns().onEventAnimation(300);
		}
	}
}
