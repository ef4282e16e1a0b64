// A small working replacement for the SmartLocalization package, which no registry here serves:
// it loads the game's language files, Localization/Language.<code>.txt beside the program,
// one "key=value" a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SmartLocalization {

	public class SmartCultureInfo {
		public string languageCode;
	}

	public class LanguageManager {
		static LanguageManager instance;
		Dictionary<string, string> texts = new Dictionary<string, string> ();

		// loads the default language when first used
		public static LanguageManager Instance {
			get {
				if (instance == null) {
					instance = new LanguageManager ();
					instance.ChangeLanguage ("en");
				}
				return instance;
			}
		}

		// the device's language, when a language file ships for it
		public SmartCultureInfo GetDeviceCultureIfSupported () {
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return File.Exists (FileOf (code)) ? new SmartCultureInfo { languageCode = code } : null;
		}

		public void ChangeLanguage (SmartCultureInfo culture) {
			ChangeLanguage (culture.languageCode);
		}

		public void ChangeLanguage (string languageCode) {
			texts.Clear ();
			foreach (string line in File.ReadAllLines (FileOf (languageCode))) {
				int split = line.IndexOf ('=');
				if (split > 0) {
					texts [line.Substring (0, split)] = line.Substring (split + 1);
				}
			}
		}

		public string GetTextValue (string key) {
			texts.TryGetValue (key, out string text);
			return text;
		}

		static string FileOf (string languageCode) {
			return Path.Combine (AppContext.BaseDirectory, "Localization", "Language." + languageCode + ".txt");
		}
	}
}
