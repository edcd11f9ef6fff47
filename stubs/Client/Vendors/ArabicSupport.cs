// Stand-in for ArabicSupport's ArabicFixer: Arabic letters to their joined presentation forms, each line in the order a left-to-right renderer draws it.
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		// Joining type of U+0621..U+064A: U joins nothing, R only the letter before it, D both sides, C tatweel.
		const string Types = "URRRRDRDRDDDDDRRRRDDDDDDDD     CDDDDDDDRRD";
		const string Alefs = "\u0622\u0623\u0625\u0627";
		const string Mirrored = "()[]{}<>«»";
		static readonly int[] Isolated = new int[Types.Length];

		static ArabicFixer()
		{
			int form = 0xFE80;
			for (int i = 0; i < Types.Length; i++)
			{
				Isolated[i] = form;
				form += Types[i] == 'U' ? 1 : Types[i] == 'R' ? 2 : Types[i] == 'D' ? 4 : 0;
			}
		}

		public static string Fix(string str)
		{
			return Fix(str, false, true);
		}

		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
		{
			if (string.IsNullOrEmpty(str))
				return str;
			string[] lines = str.Split('\n');
			for (int i = 0; i < lines.Length; i++)
				lines[i] = FixLine(lines[i], showTashkeel, useHinduNumbers);
			return string.Join("\n", lines);
		}

		static char Type(char c)
		{
			return c >= '\u0621' && c <= '\u064A' ? Types[c - 0x621] : IsMark(c) ? 'T' : ' ';
		}

		static bool IsMark(char c)
		{
			return c >= '\u064B' && c <= '\u065F' || c == '\u0670';
		}

		static bool IsRtl(char c)
		{
			return (c >= '\u0600' && c <= '\u06FF' || c >= '\uFB50' && c <= '\uFDFF' || c >= '\uFE70' && c <= '\uFEFF') && !char.IsDigit(c);
		}

		static int Skip(string s, int i, int step)
		{
			do i += step; while (i >= 0 && i < s.Length && IsMark(s[i]));
			return i;
		}

		static string FixLine(string line, bool showTashkeel, bool useHinduNumbers)
		{
			bool arabic = false;
			foreach (char c in line)
				arabic |= "URDC".IndexOf(Type(c)) >= 0;
			if (!arabic)
				return line;

			StringBuilder shaped = new StringBuilder(line.Length);
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i], type = Type(c);
				if (type == 'T')
				{
					if (showTashkeel)
						shaped.Append(c);
					continue;
				}
				if (type == ' ' || type == 'C')
				{
					shaped.Append(useHinduNumbers && c >= '0' && c <= '9' ? (char)(c - '0' + 0x660) : c);
					continue;
				}
				int prev = Skip(line, i, -1), next = Skip(line, i, 1);
				bool joinsPrev = type != 'U' && prev >= 0 && "DC".IndexOf(Type(line[prev])) >= 0;
				int alef = c == '\u0644' && next < line.Length ? Alefs.IndexOf(line[next]) : -1;
				if (alef >= 0)
				{
					shaped.Append((char)(0xFEF5 + 2 * alef + (joinsPrev ? 1 : 0)));
					if (showTashkeel)
						shaped.Append(line, i + 1, next - i - 1);
					i = next;
					continue;
				}
				bool joinsNext = type == 'D' && next < line.Length && "RDC".IndexOf(Type(line[next])) >= 0;
				int form = type == 'D' ? (joinsPrev ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0)) : (joinsPrev ? 1 : 0);
				shaped.Append((char)(Isolated[c - 0x621] + form));
			}
			return Reorder(shaped.ToString());
		}

		// The line is right-to-left: its runs come out last first, Arabic runs reversed, Latin and number runs as they are.
		static string Reorder(string s)
		{
			char[] dir = new char[s.Length];
			for (int i = 0; i < s.Length; i++)
				dir[i] = IsRtl(s[i]) ? 'R' : char.IsLetterOrDigit(s[i]) ? 'L' : 'N';
			for (int i = 0; i < s.Length; )
			{
				if (dir[i] != 'N')
				{
					i++;
					continue;
				}
				int j = i;
				while (j < s.Length && dir[j] == 'N')
					j++;
				char d = i > 0 && dir[i - 1] == 'L' && j < s.Length && dir[j] == 'L' ? 'L' : 'R';
				for (; i < j; i++)
					dir[i] = d;
			}

			StringBuilder visual = new StringBuilder(s.Length);
			for (int end = s.Length, start; end > 0; end = start)
			{
				start = end;
				while (start > 0 && dir[start - 1] == dir[end - 1])
					start--;
				if (dir[start] == 'L')
				{
					visual.Append(s, start, end - start);
					continue;
				}
				for (int k = end - 1; k >= start; k--)
				{
					int letter = k;
					while (letter > start && IsMark(s[letter]))
						letter--;
					int m = Mirrored.IndexOf(s[letter]);
					visual.Append(m < 0 ? s[letter] : Mirrored[m ^ 1]);
					visual.Append(s, letter + 1, k - letter);
					k = letter;
				}
			}
			return visual.ToString();
		}
	}
}
