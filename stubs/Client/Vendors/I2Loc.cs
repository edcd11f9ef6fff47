// Stand-in for I2 Localization's LocalizationManager: a term's translation in the current language, else the term itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		// The game's translations (src/Resources/I2Languages.json, copied beside the game): language, then term.
		static readonly Dictionary<string, Dictionary<string, string>> Languages = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(
			File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "I2Languages.json")));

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
			Dictionary<string, string> terms;
			string translation;
			if (term != null && Languages.TryGetValue(currentLanguage, out terms) && terms.TryGetValue(term, out translation))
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
