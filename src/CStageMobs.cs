using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The waves of one stage table, one row a wave after the header:
/// wave, crule0, crule1, regentime, clearBonus, m00..m38 (spawn count per kind), bossno, raidno.
/// Columns are found by their header name.
/// </summary>
public class CStageMobs
{
	static CStageMobs m_instance = null;

	public static CStageMobs Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new CStageMobs();
			}
			return m_instance;
		}
	}

	public List<iStageMobs> m_arrMobs = new List<iStageMobs>();

	public void readStageCreateMobs(string path)
	{
		m_arrMobs.Clear();

		TextAsset asset = Resources.Load(path) as TextAsset;
		string[,] grid = CSVReader.SplitCsvGrid(asset.text);
		int cols = grid.GetUpperBound(0) + 1;

		Dictionary<string, int> header = new Dictionary<string, int>();
		for (int x = 0; x < cols; x++)
		{
			if (grid[x, 0] != null)
			{
				header[grid[x, 0].Trim().ToLowerInvariant()] = x;
			}
		}

		for (int y = 1; y < grid.GetUpperBound(1); y++)
		{
			if (grid[0, y] == null || grid[0, y].Trim().Length == 0)
			{
				continue;
			}
			iStageMobs mobs = new iStageMobs();
			mobs.crule[0] = (int)Cell(grid, header, "crule0", y);
			mobs.crule[1] = (int)Cell(grid, header, "crule1", y);
			mobs.regentime = Cell(grid, header, "regentime", y);
			mobs.clearBonus = (int)Cell(grid, header, "clearbonus", y);
			for (int i = 0; i < mobs.regenidnr.Length; i++)
			{
				mobs.regenidnr[i] = (int)Cell(grid, header, "m" + i.ToString("D2"), y);
			}
			mobs.bossno = (int)Cell(grid, header, "bossno", y);
			mobs.raidno = (int)Cell(grid, header, "raidno", y);
			m_arrMobs.Add(mobs);
		}
	}

	/// <summary>
	/// Copies wave fightno (0-based) into mobs; false when there is no such wave.
	/// </summary>
	public bool getStageMobs(int fightno, ref iStageMobs mobs)
	{
		if (fightno < 0 || fightno >= m_arrMobs.Count)
		{
			return false;
		}
		if (mobs == null)
		{
			mobs = new iStageMobs();
		}
		m_arrMobs[fightno].CopyTo(mobs);
		return true;
	}

	static float Cell(string[,] grid, Dictionary<string, int> header, string name, int y)
	{
		int x;
		if (!header.TryGetValue(name, out x))
		{
			return 0;
		}
		string s = grid[x, y];
		if (s == null || s.Trim().Length == 0)
		{
			return 0;
		}
		return float.Parse(s.Trim(), CultureInfo.InvariantCulture);
	}
}
