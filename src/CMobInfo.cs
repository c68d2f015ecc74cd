using UnityEngine;

/// <summary>
/// Monster stats per kind from Data/mobinfo (kind, speed, range, delay, atk, dhp, harmp, chp,
/// coins). initialize(hellWave) recomputes them for a hell wave: atk and chp are multiplied by
/// 1 + hellWave * 0.1, so wave 0 (and every classic battle) keeps the table values.
/// </summary>
public class CMobInfo
{
	static CMobInfo m_instance = null;

	public static CMobInfo Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new CMobInfo();
			}
			return m_instance;
		}
	}

	iMobinfo[] m_arrBase = null;
	iMobinfo[] m_arrInfo = null;

	public void initialize(int hellWave)
	{
		if (m_arrBase == null)
		{
			readMobInfo();
		}

		float scale = 1.0f + hellWave * 0.1f;
		m_arrInfo = new iMobinfo[m_arrBase.Length];
		for (int i = 0; i < m_arrBase.Length; i++)
		{
			iMobinfo b = m_arrBase[i];
			iMobinfo info = new iMobinfo();
			info.speed = b.speed;
			info.range = b.range;
			info.delay = b.delay;
			info.atk = b.atk * scale;
			info.dhp = b.dhp;
			info.harmp = b.harmp;
			info.chp = b.chp * scale;
			info.coins = b.coins;
			m_arrInfo[i] = info;
		}
	}

	public iMobinfo getMonsterInfo(int kind)
	{
		return m_arrInfo[kind];
	}

	void readMobInfo()
	{
		TextAsset asset = Resources.Load("Data/mobinfo") as TextAsset;
		string[,] grid = CSVReader.SplitCsvGrid(asset.text);
		m_arrBase = new iMobinfo[GameDefine.Define.MAX_MOBS + 1];
		for (int y = 1; y < grid.GetUpperBound(1); y++)
		{
			iMobinfo info = new iMobinfo();
			info.speed = CSVReader.Number(grid, 1, y);
			info.range = CSVReader.Number(grid, 2, y);
			info.delay = CSVReader.Number(grid, 3, y);
			info.atk = CSVReader.Number(grid, 4, y);
			info.dhp = CSVReader.Number(grid, 5, y);
			info.harmp = CSVReader.Number(grid, 6, y);
			info.chp = CSVReader.Number(grid, 7, y);
			info.coins = (int)CSVReader.Number(grid, 8, y);
			m_arrBase[(int)CSVReader.Number(grid, 0, y)] = info;
		}
	}
}
