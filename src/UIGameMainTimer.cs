/// <summary>
/// The game's main timer. Define starts it with the game; nothing in the game reads it afterwards.
/// </summary>
public class UIGameMainTimer
{
	static UIGameMainTimer m_instance = null;

	public static UIGameMainTimer Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new UIGameMainTimer();
			}
			return m_instance;
		}
	}

	public void Initialize()
	{
	}
}
