using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The waves of one stage table, one row a wave after the header:
/// wave, crule0, crule1, regentime, clearBonus, m00..m38 (spawn count per kind), bossno, raidno.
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
		for (int y = 1; y < grid.GetUpperBound(1); y++)
		{
			iStageMobs mobs = new iStageMobs();
			mobs.crule[0] = (int)CSVReader.Number(grid, 1, y);
			mobs.crule[1] = (int)CSVReader.Number(grid, 2, y);
			mobs.regentime = CSVReader.Number(grid, 3, y);
			mobs.clearBonus = (int)CSVReader.Number(grid, 4, y);
			for (int i = 0; i < mobs.regenidnr.Length; i++)
			{
				mobs.regenidnr[i] = (int)CSVReader.Number(grid, 5 + i, y);
			}
			mobs.bossno = (int)CSVReader.Number(grid, 44, y);
			mobs.raidno = (int)CSVReader.Number(grid, 45, y);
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
		m_arrMobs[fightno].CopyTo(mobs);
		return true;
	}
}
