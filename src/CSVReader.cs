using System.Collections.Generic;
using System.Globalization;

public class CSVReader
{
	/// <summary>
	/// Splits CSV text into a grid indexed [column, row] at commas and line ends. The grid has one
	/// spare row, so GetUpperBound(1) is one past the last line; cells a short line lacks are null.
	/// </summary>
	public static string[,] SplitCsvGrid(string csvText)
	{
		List<string[]> rows = new List<string[]>();
		int width = 1;
		foreach (string line in csvText.TrimEnd('\n').Split('\n'))
		{
			string[] cells = line.Split(',');
			rows.Add(cells);
			if (cells.Length > width)
			{
				width = cells.Length;
			}
		}

		string[,] grid = new string[width, rows.Count + 1];
		for (int y = 0; y < rows.Count; y++)
		{
			for (int x = 0; x < rows[y].Length; x++)
			{
				grid[x, y] = rows[y][x];
			}
		}
		return grid;
	}

	/// <summary>The cell at column x, row y read as a number.</summary>
	public static float Number(string[,] grid, int x, int y)
	{
		return float.Parse(grid[x, y], CultureInfo.InvariantCulture);
	}
}
