/// <summary>
/// An int that is never held as its plain value: it is stored XOR-masked with a key of its own,
/// drawn when the instance is made. Int reads and writes the plain value.
/// </summary>
public class AntiHackInt
{
	static System.Random _Random = new System.Random();

	int m_key;
	int m_masked;

	public AntiHackInt(int value)
	{
		m_key = _Random.Next(int.MinValue, int.MaxValue);
		Int = value;
	}

	public int Int
	{
		get { return m_masked ^ m_key; }
		set { m_masked = value ^ m_key; }
	}
}
