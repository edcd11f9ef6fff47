// Stand-in for I2 Localization's LocalizationManager: a term's translation in the current language, else the term itself.
using System.Collections.Generic;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		// The suits and doubling calls in Arabic, as the game's own clips (Sherea, Has, Diman, Spet) and bubbles (الدبل, الفور) name them.
		static readonly Dictionary<string, string> Arabic = new Dictionary<string, string>
		{
			{ "CLUB", "شريه" }, { "HEART", "هاص" }, { "DIAMOND", "ديمن" }, { "SPADE", "سبيت" },
			{ "Double", "دبل" }, { "Triple", "ثري" }, { "Quadruple", "فور" }, { "Gahwa", "قهوة" }
		};

		static string currentLanguage = "Arabic";
		public static bool IsRight2Left = true;

		public static string CurrentLanguage
		{
			get { return currentLanguage; }
			set
			{
				currentLanguage = value;
				IsRight2Left = value == "Arabic";
			}
		}

		public static string GetTermTranslation(string term)
		{
			string translation;
			if (term != null && currentLanguage == "Arabic" && Arabic.TryGetValue(term, out translation))
				return translation;
			return term;
		}

		public static void LocalizeAll()
		{
		}

		public static List<string> GetAllLanguages()
		{
			return new List<string> { "Arabic", "English" };
		}
	}
}
