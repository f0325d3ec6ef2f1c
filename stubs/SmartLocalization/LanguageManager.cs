// A small working replacement for the SmartLocalization package: each language is a file
// Resources/Language.CODE.txt of "key=text" lines, the game's data.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;

		public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
	}

	public class LanguageManager
	{
		static LanguageManager instance;
		System.Collections.Generic.Dictionary<string, string> texts;

		// Loads the default language, English, on first access.
		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
					instance.ChangeLanguage(new SmartCultureInfo("en"));
				}
				return instance;
			}
		}

		// The system's UI language where a language file exists for it, else null.
		public SmartCultureInfo GetSupportedSystemLanguage()
		{
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return Resources.Load("Language." + code) != null ? new SmartCultureInfo(code) : null;
		}

		public void ChangeLanguage(SmartCultureInfo cultureInfo)
		{
			var file = (TextAsset)Resources.Load("Language." + cultureInfo.languageCode);
			texts = file.text.Split('\n').Where(l => l.Contains('='))
				.ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1).TrimEnd('\r'));
		}

		// The text, or null for a key the language file lacks.
		public string GetTextValue(string key)
		{
			string text;
			return texts.TryGetValue(key, out text) ? text : null;
		}
	}
}
