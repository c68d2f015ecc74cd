namespace GameDefine
{
	/// <summary>
	/// Steps of a battle, passed to GameRuns.passGameProgress.
	/// </summary>
	public enum EGameProgress
	{
		PROGRESS_NOTIFY_WAVE,
		PROGRESS_BEGIN_FIGHT,
		PROGRESS_TEXT_WARNING,
		PROGRESS_BEGIN_MINIGAME,
		PROGRESS_OPEN_MARKET,
		PROGRESS_ENDING,
		PROGRESS_CLEARWINDOW,
		PROGRESS_TUTORIAL,
		PROGRESS_NOTIFY_HELLMODE,
		PROGRESS_INFINITY_FIGHT,
	}
}
