/*
 * Parses delimited text into rows of fields, or with invertLineColn into columns. Carriage returns
 * are dropped, then BreakString splits the text on newlines and each line on the separator,
 * skipping separators inside double quotes so a quoted field may span lines. In the transposed
 * form, column k collects each line's k-th field, and a new column is first padded with empty
 * strings to the length of the column before it.
 */
using System;
using System.Collections.Generic;

public class SpreadsheetReader
{
	/// <summary>
	/// Temos opcao para inverter linhas por colunas. Desde que cada coluna tenha o mesmo numero de elementos.
	/// </summary>
	public static List<List<string>> Read(string raw, char separator, bool invertLineColn = false)
	{
		List<List<string>> csvReturn = new List<List<string>>();
		raw = raw.Replace("\r", string.Empty);

		List<string> lines = BreakString(raw, '\n');

		int lineCount = lines.Count;
		for (int i = 0; i < lineCount; i++)
		{
			List<string> brokenLine = BreakString(lines[i], separator);

			if (!invertLineColn)
			{
				csvReturn.Add(brokenLine);
			}
			else
			{
				int elementCount = brokenLine.Count;
				while (csvReturn.Count < elementCount)
				{
					csvReturn.Add(new List<string>());

					// Example: lines a,b then c,d,e give columns [a,c], [b,d] and ["",e]; the
					// padding keeps e in the second row.
					if (csvReturn.Count > 1)
						while (csvReturn[csvReturn.Count - 1].Count < csvReturn[csvReturn.Count - 2].Count)
							csvReturn[csvReturn.Count - 1].Add(string.Empty);
				}
				for (int k = 0; k < elementCount; k++)
				{
					csvReturn[k].Add(brokenLine[k]);
				}
			}
		}
		return csvReturn;
	}

	static List<string> BreakString(string raw, char separator)
	{
		List<string> lineReturn = new List<string>();

		if (raw == null || raw == "")
			raw = string.Empty;

		int i = 0;
		int characterCount = raw.Length;
		while (i < characterCount)
		{
			int start = i;
			int length = 0;

			bool breakVerification = false;
			bool quoteVerification = false;

			while (!breakVerification)
			{
				if (!quoteVerification)
				{
					// The separator ends the field and is left out of it; i++ then skips it, so a
					// trailing separator adds no empty field while a leading one adds an empty
					// string.
					if (raw[i] == separator)
						breakVerification = true;
					else
					{
						length++;
						if (raw[i] == '\"')
							quoteVerification = true;
					}
				}
				else if (raw[i] == '\"')
				{
					//pra contornar o caso de aspas duplicadas ("") dentro de um campo entre aspas
					if (i + 1 < characterCount)
					{
						// Both quotes of a doubled pair stay in the field text, and quoted mode
						// stays on.
						if (raw[i + 1] == '\"')
						{
							i++;
							length++;
						}
						else
							quoteVerification = false;
					}
					else
						quoteVerification = false;

					length++;
				}
				else
				{
					length++;
				}

				i++;
				if (i >= characterCount)
					breakVerification = true;
			}

			string breakpiece = raw.Substring(start, length);

			// Lines keep their quotes for the field split that follows.
			if (separator != '\n' && breakpiece.StartsWith("\"") && breakpiece.EndsWith("\"" + separator))
				breakpiece = breakpiece.Substring(1, breakpiece.Length - 3);
			else if (separator != '\n' && breakpiece.StartsWith("\"") && breakpiece.EndsWith("\""))
				breakpiece = breakpiece.Substring(1, breakpiece.Length - 2);

			lineReturn.Add(breakpiece);
		}
		return lineReturn;
	}
}
