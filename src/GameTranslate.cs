using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Sets localized labels in the game scene from the language stored under "Language".
/// </summary>
public class GameTranslate : MonoBehaviour {
	public Text restart;
	public Text resume;
	public Text next;
	public Text resCar;
	public Text exit;
	public Text controls;
	public Text garage;
	public Text graphics;
	public Text selectLevelMain;
	public Text selectLevelGarage;
	public Text race;
	public Text settings;
	public Text share;
	public Text shop;
	public Text sound;
	public Text tilt;
	public Text volume;

	public string[] languages;

	public string language;
	public LanguageManager languageManager;
	// Use this for initialization
	void Start () {
		languageManager = LanguageManager.Instance;

		// The first run stores the device language, or "en" when it is unsupported. Later runs and
		// the other translate scripts reuse the stored value. On the "en" path ChangeLanguage is
		// not called here.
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
				PlayerPrefs.SetString ("Language", language);
				Debug.Log ("The device language is not available in the current application. Loading default.");
			}
		} else {
			language = PlayerPrefs.GetString ("Language");
			languageManager.ChangeLanguage (language);
		}
		translateText();
	}

	// Update is called once per frame
	void Update () {

	}

	public void translateText(){
		//Set Text based on key parameters passed during ChangeLanguage
		restart.text = languageManager.GetTextValue("Restart");
		resume.text = languageManager.GetTextValue("Resume");
		next.text = languageManager.GetTextValue("NextLevel");
		resCar.text = languageManager.GetTextValue("RescueCar");

	}
}
