/*
 * Sets the main menu's button and label texts to the active language through SmartLocalization's
 * LanguageManager. Start picks the language first: it uses the saved "Language" preference, or on
 * first run the device culture if supported, else English, and saves the choice. translateText
 * then fills the Text fields from their localization keys.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class MMTranslate : MonoBehaviour {
	public Text backGarage;
	public Text backLevels;
	public Text backShop;
	public Text backSettings;
	public Text backColors;
	public Text buttons;
	public Text colors;
	public Text controls;
	public Text exit;
	public Text game;
	public Text garage;
	public Text graphics;
	public Text leaderboard;
	public Text musicVolume;
	public Text selectLevelMain;
	public Text selectLevelGarage;
	public Text race;
	public Text raceLevels;
	public Text settings;
	public Text share;
	public Text shadows;
	public Text shopMain;
	public Text shopGarage;
	public Text shopLevels;
	public Text shopColors;
	public Text sound;
	public Text sure;
	public Text tilt;
	public Text yes;
	public Text no;

	public string[] languages;

	public string language;
	public LanguageManager languageManager;
	// Use this for initialization
	void Start () {
		languageManager = LanguageManager.Instance;

		// On first run the choice is written to PlayerPrefs, so later scenes and runs load the
		// same language.
		if (!PlayerPrefs.HasKey ("Language")) {

			// Get the best native language supported by the application.
			// No need to call any Change Culture methods after this
			SmartCultureInfo systemLanguage = languageManager.GetDeviceCultureIfSupported ();
			if (systemLanguage != null) {
				// The system language is supported
				languageManager.ChangeLanguage (systemLanguage);
				language = systemLanguage.languageCode;
				PlayerPrefs.SetString ("Language", language);
				// Use the localized resources
			} else {
				// The device language is unknown or not supported
				// Continue using the application in the default language
				language = "en";
				// Only the code "en" is saved here; ChangeLanguage is not called in this branch,
				// so the manager keeps whatever language it already has.
				PlayerPrefs.SetString ("Language", language);
				Debug.Log ("The device language is not available in the current application. Loading default.");
			}
		} else {
			language = PlayerPrefs.GetString ("Language");
			// On later runs the saved code is passed straight to the manager, so that code must be
			// one the manager can load.
			languageManager.ChangeLanguage (language);
		}
		translateText();
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Call this after a language change to refresh the labels. Several fields share one key, such
	/// as Back for all five back buttons and Shop for all four shop buttons.
	/// </summary>
	public void translateText(){
		//Set Text based on key parameters passed during ChangeLanguage
		backColors.text = languageManager.GetTextValue("Back");
		backGarage.text = languageManager.GetTextValue("Back");
		backLevels.text = languageManager.GetTextValue("Back");
		backShop.text = languageManager.GetTextValue("Back");
		backSettings.text = languageManager.GetTextValue("Back");
		buttons.text = languageManager.GetTextValue("Buttons");
		colors.text = languageManager.GetTextValue("Color");
		controls.text = languageManager.GetTextValue("Controls");
		exit.text = languageManager.GetTextValue("Exit");
		garage.text = languageManager.GetTextValue("Garage");
		leaderboard.text = languageManager.GetTextValue("Leaderboard");
		musicVolume.text = languageManager.GetTextValue("Music");
		selectLevelMain.text = languageManager.GetTextValue("SelectLevel");
		selectLevelGarage.text = languageManager.GetTextValue("SelectLevel");
		race.text = languageManager.GetTextValue("Race");
		raceLevels.text = languageManager.GetTextValue("Race");
		settings.text = languageManager.GetTextValue("Settings");
		share.text = languageManager.GetTextValue("Share");
		shadows.text = languageManager.GetTextValue("Shadows");
		shopColors.text = languageManager.GetTextValue("Shop");
		shopMain.text = languageManager.GetTextValue("Shop");
		shopGarage.text = languageManager.GetTextValue("Shop");
		shopLevels.text = languageManager.GetTextValue("Shop");
		sound.text = languageManager.GetTextValue("Sound");
		sure.text = languageManager.GetTextValue("Sure");
		tilt.text = languageManager.GetTextValue("Tilt");
		yes.text = languageManager.GetTextValue("Yes");
		no.text = languageManager.GetTextValue("No");
	}
}
