/// <summary>
/// The gold box event. Define starts it with the game; nothing in the game reads it afterwards.
/// </summary>
public class CGoldBoxEvent
{
	static CGoldBoxEvent m_instance = null;

	public static CGoldBoxEvent Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new CGoldBoxEvent();
			}
			return m_instance;
		}
	}

	public void initialize()
	{
	}
}
