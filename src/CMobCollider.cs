using UnityEngine;

/// <summary>
/// A monster's collider box for each of its 8 facings, from Data/mobcollider
/// (kind, dir 1..8, cx, cy, cz, sx, sy, sz); entry dir is at index dir-1.
/// </summary>
public class CMobCollider
{
	public class MobBox
	{
		public Vector3[] center = new Vector3[8];
		public Vector3[] size = new Vector3[8];
	}

	static CMobCollider m_instance = null;

	public static CMobCollider Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new CMobCollider();
			}
			return m_instance;
		}
	}

	public MobBox[] m_arrCollider = new MobBox[0];

	public void initialize()
	{
		TextAsset asset = Resources.Load("Data/mobcollider") as TextAsset;
		string[,] grid = CSVReader.SplitCsvGrid(asset.text);
		m_arrCollider = new MobBox[GameDefine.Define.MAX_MOBS + 1];
		for (int i = 0; i < m_arrCollider.Length; i++)
		{
			m_arrCollider[i] = new MobBox();
		}

		for (int y = 1; y < grid.GetUpperBound(1); y++)
		{
			int kind = (int)CSVReader.Number(grid, 0, y);
			int dir = (int)CSVReader.Number(grid, 1, y);
			m_arrCollider[kind].center[dir - 1] = new Vector3(CSVReader.Number(grid, 2, y), CSVReader.Number(grid, 3, y), CSVReader.Number(grid, 4, y));
			m_arrCollider[kind].size[dir - 1] = new Vector3(CSVReader.Number(grid, 5, y), CSVReader.Number(grid, 6, y), CSVReader.Number(grid, 7, y));
		}
	}
}
