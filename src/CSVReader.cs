using System.Collections.Generic;
using System.Text;

public class CSVReader
{
	/// <summary>
	/// Splits CSV text into a grid indexed [column, row]. Fields may be quoted ("" inside quotes is
	/// one quote, and commas or line breaks inside quotes stay in the field). Blank lines at the
	/// end are dropped. The grid has one spare row, so GetUpperBound(1) is one past the last line;
	/// cells a short line lacks are null.
	/// </summary>
	public static string[,] SplitCsvGrid(string csvText)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		int start = (csvText.Length > 0 && csvText[0] == '\uFEFF') ? 1 : 0;

		for (int i = start; i < csvText.Length; i++)
		{
			char c = csvText[i];
			if (quoted)
			{
				if (c != '"')
				{
					cell.Append(c);
				}
				else if (i + 1 < csvText.Length && csvText[i + 1] == '"')
				{
					cell.Append('"');
					i++;
				}
				else
				{
					quoted = false;
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				row.Add(cell.ToString());
				cell.Length = 0;
			}
			else if (c == '\n')
			{
				row.Add(cell.ToString());
				cell.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else if (c != '\r')
			{
				cell.Append(c);
			}
		}
		if (cell.Length > 0 || row.Count > 0)
		{
			row.Add(cell.ToString());
			rows.Add(row);
		}

		while (rows.Count > 0 && IsBlank(rows[rows.Count - 1]))
		{
			rows.RemoveAt(rows.Count - 1);
		}

		int width = 1;
		foreach (List<string> r in rows)
		{
			if (r.Count > width)
			{
				width = r.Count;
			}
		}

		string[,] grid = new string[width, rows.Count + 1];
		for (int y = 0; y < rows.Count; y++)
		{
			for (int x = 0; x < rows[y].Count; x++)
			{
				grid[x, y] = rows[y][x];
			}
		}
		return grid;
	}

	static bool IsBlank(List<string> row)
	{
		foreach (string s in row)
		{
			if (s.Trim().Length > 0)
			{
				return false;
			}
		}
		return true;
	}
}
