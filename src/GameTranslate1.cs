using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Sets localized labels on the pause, finish, fail and confirmation canvases.
/// </summary>
public class GameTranslate1 : MonoBehaviour {
	public Text back;
	public Text failRecord;
	public Text finRecord;
	public Text resume;
	public Text restartPause;
	public Text restartFinish;
	public Text restartFail;
	public Text rescueCar;
	public Text retry;
	public Text time;
	public Text timeBonus;
	public Text share;
	public Text leaderboard;
	public Text scoreP;
	public Text scoreF;
	public Text scoreTot;
	public Text scoreFail;
	public Text stageP;
	public Text stageFin;
	public Text stageFail;
	public Text sure;
	public Text exitPause;
	public Text exitFin;
	public Text exitFail;
	public Text gameOver;
	public Text next;
	public Text no;
	public Text yes;

	public string[] languages;

	public string language;
	public LanguageManager languageManager;
	// Use this for initialization
	void Start () {
		languageManager = LanguageManager.Instance;

		// Whichever translate script runs first stores "Language". After that every script takes
		// the stored-value branch and calls ChangeLanguage with it.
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
		back.text = languageManager.GetTextValue("Back");
		exitPause.text = languageManager.GetTextValue("Exit");
		exitFin.text = languageManager.GetTextValue("Exit");
		exitFail.text = languageManager.GetTextValue("Exit");
		leaderboard.text = languageManager.GetTextValue("Leaderboard");
		failRecord.text = languageManager.GetTextValue("Record");
		finRecord.text = languageManager.GetTextValue("Record");
		resume.text = languageManager.GetTextValue("Resume");
		restartPause.text = languageManager.GetTextValue("Restart");
		restartFinish.text = languageManager.GetTextValue("Restart");
		restartFail.text = languageManager.GetTextValue("Restart");
		retry.text = languageManager.GetTextValue("Retry");
		scoreF.text = languageManager.GetTextValue("Score");
		scoreP.text = languageManager.GetTextValue("Score");
		scoreFail.text = languageManager.GetTextValue("Score");
		stageP.text = languageManager.GetTextValue("Stage");
		stageFin.text = languageManager.GetTextValue("Stage");
		stageFail.text = languageManager.GetTextValue("Stage");
		sure.text = languageManager.GetTextValue("Sure");
		rescueCar.text = languageManager.GetTextValue("RescueCar");
		next.text = languageManager.GetTextValue("NextLevel");
		time.text = languageManager.GetTextValue ("Time");
		timeBonus.text = languageManager.GetTextValue ("TimeBonus");
		no.text = languageManager.GetTextValue("No");
		yes.text = languageManager.GetTextValue("Yes");

	}
}
