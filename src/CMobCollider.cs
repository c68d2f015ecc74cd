using UnityEngine;
using System.Globalization;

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
		int rows = grid.GetUpperBound(1);

		int maxKind = GameDefine.Define.MAX_MOBS;
		for (int y = 1; y < rows; y++)
		{
			if (!IsEmpty(grid[0, y]))
			{
				maxKind = System.Math.Max(maxKind, int.Parse(grid[0, y].Trim()));
			}
		}

		m_arrCollider = new MobBox[maxKind + 1];
		for (int i = 0; i < m_arrCollider.Length; i++)
		{
			m_arrCollider[i] = new MobBox();
		}

		for (int y = 1; y < rows; y++)
		{
			if (IsEmpty(grid[0, y]))
			{
				continue;
			}
			int kind = int.Parse(grid[0, y].Trim());
			int dir = (int)Number(grid, 1, y);
			if (dir < 1 || dir > 8)
			{
				continue;
			}
			m_arrCollider[kind].center[dir - 1] = new Vector3(Number(grid, 2, y), Number(grid, 3, y), Number(grid, 4, y));
			m_arrCollider[kind].size[dir - 1] = new Vector3(Number(grid, 5, y), Number(grid, 6, y), Number(grid, 7, y));
		}
	}

	static bool IsEmpty(string s)
	{
		return s == null || s.Trim().Length == 0;
	}

	static float Number(string[,] grid, int x, int y)
	{
		if (x > grid.GetUpperBound(0) || IsEmpty(grid[x, y]))
		{
			return 0;
		}
		return float.Parse(grid[x, y].Trim(), CultureInfo.InvariantCulture);
	}
}
