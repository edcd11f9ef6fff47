// Stand-in for the CSVReader component: the rows of its CSV text asset (first field of each non-empty row, quotes honoured).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CSVReader : MonoBehaviour
{
	public TextAsset csvFile;
	string[] rows;

	public string[] rowList
	{
		get { return rows ?? (rows = csvFile == null ? new string[0] : Parse(csvFile.text)); }
	}

	static string[] Parse(string text)
	{
		List<string> result = new List<string>(), fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; i++)
		{
			char c = i < text.Length ? text[i] : '\n';
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"')
					field.Append(text[++i]);
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',' || c == '\n')
			{
				fields.Add(field.ToString());
				field.Length = 0;
				if (c == '\n')
				{
					if (string.Concat(fields).Trim().Length > 0)
						result.Add(fields[0]);
					fields.Clear();
				}
			}
			else if (c != '\r')
				field.Append(c);
		}
		return result.ToArray();
	}
}
