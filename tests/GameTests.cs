/*
 * Runs the menu and the race through Host the way a player would use them. Each test boots afresh,
 * which clears PlayerPrefs and the store events, sets any saved values it needs and loads a scene.
 * It then types commands through Run, or invokes OpenIABEventManager's delegates to deliver a
 * store's answer. Finally it checks the scripts' fields, PlayerPrefs and the printed output. All
 * tests share static state (the active scene, PlayerPrefs, Console.Out, the language manager),
 * which is why the assembly attribute turns off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using OnePF;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// What the menu and the race do, run as the host runs them: its scenes, its start, its typed commands.
public class GameTests {

	/// <summary>
	/// Looked up afresh from the active scene on each use, so after a load these give the new
	/// scene's script, or null if it has none.
	/// </summary>
	static MainMenuScript Menu => Object.FindObjectOfType<MainMenuScript> ();
	static GameScript Game => Object.FindObjectOfType<GameScript> ();
	static readonly string[] skus = { "small_pack", "medium_pack", "big_pack", "huge_pack" };

	static string Output (Action action) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		// Output is captured into a StringWriter, and the finally block restores Console.Out even
		// when the action throws.
		Console.SetOut (output);
		try {
			action ();
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	// typed into the host, one command a line; returns what was printed
	static string Run (params string[] lines) {
		// Unlike Host.Main, this catches nothing, so a failing command fails the test.
		return Output (() => Array.ForEach (lines, Host.Run));
	}

	// a first start, with the race scene started at the saved stage
	static void StartRace (int stage = 0) {
		Host.Boot ();
		// Set after Boot, which clears all saved values, and before the load, so the race's Start
		// reads this stage.
		PlayerPrefs.SetInt ("CurrentStage", stage);
		Host.Load (1);
	}

	static Inventory StoreInventory () {
		Inventory inventory = new Inventory ();
		foreach (string sku in skus) {
			// Every pack gets the price "<sku> price", and one purchase of small_pack is left in
			// the inventory.
			inventory.skuDetails [sku] = new SkuDetails { Price = sku + " price" };
		}
		inventory.purchases.Add (new Purchase { Sku = "small_pack" });
		return inventory;
	}

	// a second language, saved as the player's choice
	static void SaveLanguage () {
		// Writes an extra language file beside the program. Every test that uses it switches the
		// shared LanguageManager back to "en" at its end.
		File.WriteAllText (Path.Combine (AppContext.BaseDirectory, "Localization", "Language.xx.txt"), "Garage=Werkstatt\nRestart=Neustart\nYes=Ja\n");
		PlayerPrefs.SetString ("Language", "xx");
	}

	[Fact]
	public void MenuStartWritesDefaultsThenRestoresWhatIsSaved () {
		string output = Output (Host.Boot);
		Assert.Contains ("not signed in", output);
		Assert.Contains ("Billing (stand-in) started", output);
		// A first start owns one car of 6, one level of 5 and one colour of 10.
		Assert.Equal (("100000", "10000", "1000000000"), (PlayerPrefs.GetString ("OwnedCars"), PlayerPrefs.GetString ("OpenedLevels"), PlayerPrefs.GetString ("OpenedColors")));
		Assert.Equal ((1, 0, 0, 0, 0, 0, 1f), (PlayerPrefs.GetInt ("Shadows"), PlayerPrefs.GetInt ("Controls"), PlayerPrefs.GetInt ("SelectedCar"),
			PlayerPrefs.GetInt ("SelectedColor"), PlayerPrefs.GetInt ("CurrentLevel"), PlayerPrefs.GetInt ("CurrentCash"), PlayerPrefs.GetFloat ("Sound")));
		Assert.True (Menu.buttonControls.isOn && !Menu.tiltControls.isOn && Menu.selectedCarImage [0].enabled && Menu.selectedLevelImage [0].enabled);
		// Car 2's text shows its carCost of 1500, and the text of the owned car 0 is hidden.
		Assert.Equal (("1500", false, true), (Menu.carUnlockText [2].text, Menu.carUnlockText [0].enabled, Menu.carUnlockText [2].enabled));
		Assert.Equal ("0C", Menu.cashTXT.text);

		// Saved choices, then a menu reload whose Start restores them to the toggles, images and
		// cash text.
		PlayerPrefs.SetInt ("Shadows", 0);
		PlayerPrefs.SetInt ("Controls", 1);
		PlayerPrefs.SetInt ("SelectedCar", 1);
		PlayerPrefs.SetInt ("SelectedColor", 2);
		PlayerPrefs.SetInt ("CurrentCash", 700);
		PlayerPrefs.SetFloat ("Sound", 0);
		Host.Load (0);
		Assert.Equal ((0, 0f), (QualitySettings.GetQualityLevel (), AudioListener.volume));
		Assert.False (GameObject.Find ("ShadowsToggle").GetComponent<Toggle> ().isOn || GameObject.Find ("SoundToggle").GetComponent<Toggle> ().isOn);
		Assert.True (Menu.tiltControls.isOn && Menu.selectedCarImage [1].enabled && !Menu.selectedCarImage [0].enabled && Menu.selectedColorImage [2].enabled);
		Assert.Equal (0.4f, Menu.carsScrollbar.value, 5);
		Assert.Equal (Menu.colorsS [2], Menu.selectedColorIco.color);
		Assert.Equal ("700C", Menu.cashTXT.text);
	}

	[Fact]
	public void SavedUnlockStringsShorterThanFullAreFilledWithLocked () {
		Host.Boot ();
		PlayerPrefs.SetString ("OwnedCars", "01");
		PlayerPrefs.SetString ("OpenedLevels", "1");
		PlayerPrefs.SetString ("OpenedColors", "11");
		Host.Load (0);
		// Short saved strings are padded with locked '0's up to 6, 5 and 10 characters.
		Assert.Equal (("010000", "10000", "1100000000"), (PlayerPrefs.GetString ("OwnedCars"), PlayerPrefs.GetString ("OpenedLevels"), PlayerPrefs.GetString ("OpenedColors")));
		Assert.Equal ((6, 5, 10), (Menu.openedCars.Length, Menu.openedLevels.Length, Menu.openedColors.Length));
		Assert.True (Menu.carUnlockText [0].enabled && !Menu.carUnlockText [1].enabled && Menu.carUnlockText [5].enabled);
		Assert.True (Menu.levelUnlockText [4].enabled && !Menu.colorUnlockText [1].enabled && Menu.colorUnlockText [2].enabled);
		// Colour 5 shows its colorCost of 400.
		Assert.Equal ("400", Menu.colorUnlockText [5].text);
	}

	[Fact]
	public void CarsTooFewCoinsOpensShopThenBuyThenSelectOwned () {
		Host.Boot ();
		// With 0 coins, car 1 at 500 cannot be bought, so the shop opens.
		Run ("SelectCar 1");
		Assert.True (Menu.shopCanvas.enabled && !Menu.garageCanvas.enabled && !Menu.sureCanvas.enabled);
		Run ("Back");
		Assert.True (Menu.garageCanvas.enabled);

		// tempShopTest adds 10000 coins, so buying car 1 for 500 leaves 9500.
		Run ("tempShopTest", "SelectCar 1");
		Assert.True (Menu.sureCanvas.enabled);
		Assert.Equal ("500", Menu.sureString.text);
		Run ("DoThis");
		Assert.Equal (("9500C", 9500, "110000", 1), (Menu.cashTXT.text, PlayerPrefs.GetInt ("CurrentCash"), PlayerPrefs.GetString ("OwnedCars"), PlayerPrefs.GetInt ("SelectedCar")));
		Assert.True (Menu.selectedCarImage [1].enabled && !Menu.carUnlockText [1].enabled && !Menu.sureCanvas.enabled);

		// Selecting an owned car costs nothing.
		Run ("SelectCar 0");
		Assert.Equal (0, PlayerPrefs.GetInt ("SelectedCar"));
		Assert.Equal ("9500C", Menu.cashTXT.text);
	}

	[Fact]
	public void ColoursTooFewCoinsOpensShopThenBuyThenSelectOwned () {
		Host.Boot ();
		Run ("SelectColor 3");
		Assert.True (Menu.shopCanvas.enabled && !Menu.sureCanvas.enabled);
		Assert.Same (Menu.colorCanvas, Menu.prevCanvas);

		Run ("tempShopTest", "SelectColor 3");
		Assert.Equal ("200", Menu.sureString.text);
		Run ("DoThis");
		// 10000 minus the colour's 200 leaves 9800, and character 3 of OpenedColors becomes '1'.
		Assert.Equal (("9800C", "1001000000"), (Menu.cashTXT.text, PlayerPrefs.GetString ("OpenedColors")));
		Assert.False (Menu.colorUnlockText [3].enabled);

		Run ("SelectColor 3");
		Assert.Equal (3, PlayerPrefs.GetInt ("SelectedColor"));
		Assert.Equal (Menu.colorsS [3], Menu.selectedColorIco.color);
		Assert.True (Menu.selectedColorImage [3].enabled && !Menu.selectedColorImage [0].enabled);
	}

	[Fact]
	public void LevelsTooFewCoinsOpensShopThenBuyThenSelectOwned () {
		Host.Boot ();
		Run ("SelectLevel 2");
		Assert.True (Menu.shopCanvas.enabled);
		Assert.Same (Menu.levelsCanvas, Menu.prevCanvas);

		Run ("tempShopTest", "SelectLevel 2");
		Assert.Equal ("2500", Menu.sureString.text);
		Run ("DoThis");
		// 10000 minus level 2's 2500 leaves 7500, and the bought level becomes the current one.
		Assert.Equal (("7500C", "10100", 2), (Menu.cashTXT.text, PlayerPrefs.GetString ("OpenedLevels"), PlayerPrefs.GetInt ("CurrentLevel")));
		Assert.True (Menu.selectedLevelImage [2].enabled && !Menu.levelUnlockText [2].enabled);

		Run ("SelectLevel 0");
		Assert.Equal (0, PlayerPrefs.GetInt ("CurrentLevel"));
		Assert.True (Menu.selectedLevelImage [0].enabled && !Menu.selectedLevelImage [2].enabled);
	}

	[Fact]
	public void SettingsSwitchControlsSoundShadowsAndMusic () {
		Host.Boot ();
		// A toggle is set first and its handler is typed after, as a tap on the toggle would do.
		Run ("set tiltControls true", "switchControls false");
		Assert.Equal ((1, false), (PlayerPrefs.GetInt ("Controls"), Menu.buttonControls.isOn));
		Run ("set buttonControls true", "switchControls true");
		Assert.Equal ((0, false), (PlayerPrefs.GetInt ("Controls"), Menu.tiltControls.isOn));

		// Sound off mutes the listener, and shadows off drops the quality level to 0; both are
		// saved.
		Run ("set SoundToggle false", "SwitchSound", "set ShadowsToggle false", "SwitchShadows");
		Assert.Equal ((0f, 0f), (AudioListener.volume, PlayerPrefs.GetFloat ("Sound")));
		Assert.Equal ((0, 0), (QualitySettings.GetQualityLevel (), PlayerPrefs.GetInt ("Shadows")));
		Run ("set SoundToggle true", "SwitchSound", "set ShadowsToggle true", "SwitchShadows");
		Assert.Equal ((1f, 1), (AudioListener.volume, QualitySettings.GetQualityLevel ()));

		// The slider's value becomes the menu music's volume.
		Run ("set volumeSlider 0.3", "changeMusicVolume");
		Assert.Equal (0.3f, Object.FindObjectOfType<AudioSource> ().volume);
	}

	[Fact]
	public void NavigationScrollbarsCanvasesAndExit () {
		Host.Boot ();
		Run ("CarScrollbarMove 1", "levelsScrollbarMove 1");
		// One step moves the car bar by 1/6 and the level bar by 1/5. Two steps back from 1/6 are
		// clamped to 0 by Scrollbar.
		Assert.Equal ((1f / 6, 0.2f), (Menu.carsScrollbar.value, Menu.levelsScrollbar.value));
		Run ("CarScrollbarMove -1", "CarScrollbarMove -1");
		Assert.Equal (0f, Menu.carsScrollbar.value);

		Menu.mainMenuCanvas.enabled = false;
		// Back opens the remembered canvas and forgets it; with nothing remembered, the next Back
		// returns to the main menu.
		Run ("RememberCanvas colorCanvas", "Back");
		Assert.True (Menu.colorCanvas.enabled && !Menu.mainMenuCanvas.enabled && !Menu.prevCanvas);
		Run ("Back");
		Assert.True (Menu.mainMenuCanvas.enabled);

		Run ("tempShopTest", "SelectCar 1", "resetSureString");
		Assert.Equal ("", Menu.sureString.text);
		Run ("ToDo Exit");
		Assert.False (Application.quitCalled);
		Run ("DoThis");
		Assert.True (Application.quitCalled);
		// A new boot clears the quit flag, so ExitApp alone is shown to quit.
		Host.Boot ();
		Run ("ExitApp");
		Assert.True (Application.quitCalled);
	}

	[Fact]
	public void RaceResetsStageAndScoreAndLoadsTheChosenLevel () {
		Host.Boot ();
		// Kept before the load, since Menu finds nothing once the race scene is active.
		MainMenuScript menu = Menu;
		// Buys level 1 and selects it; Race then loads Level2 and clears the saved stage and
		// score.
		Run ("tempShopTest", "SelectLevel 1", "DoThis");
		PlayerPrefs.SetInt ("CurrentStage", 3);
		PlayerPrefs.SetInt ("CurrentScore", 400);
		Run ("Race");
		Assert.True (menu.loading.enabled);
		Assert.Equal ("Level2", SceneManager.GetActiveScene ().name);
		Assert.Equal ((0, 0, "1", "0"), (PlayerPrefs.GetInt ("CurrentStage"), PlayerPrefs.GetInt ("CurrentScore"), Game.finishStageText.text, Game.scoreText.text));
	}

	[Fact]
	public void ShopCreditsOnlyTheStoresAnswers () {
		Host.Boot ();
		// The store never credits coins by itself.
		Assert.Contains ("not paid", Run ("purchaseItem 2"));
		Assert.Equal ("0C", Menu.cashTXT.text);

		Run ("SelectCar 1");
		// A delivered medium_pack credits its 5000 and returns from the shop, opened by SelectCar,
		// to the garage.
		OpenIABEventManager.purchaseSucceededEvent (new Purchase { Sku = "medium_pack" });
		Assert.Equal (("5000C", 5000), (Menu.cashTXT.text, PlayerPrefs.GetInt ("CurrentCash")));
		Assert.True (!Menu.shopCanvas.enabled && Menu.garageCanvas.enabled && !Menu.prevCanvas);

		// The inventory's leftover small_pack is credited, raising 5000 to 6000, and the prices
		// are filled in.
		OpenIABEventManager.queryInventorySucceededEvent (StoreInventory ());
		Assert.Equal (skus.Select (sku => sku + " price"), Menu.priceTXT.Select (text => text.text));
		Assert.Equal ("6000C", Menu.cashTXT.text);

		// 6000 plus tempShopTest's 10000 gives 16000.
		Run ("tempShopTest");
		Assert.Equal (("16000C", 16000), (Menu.cashTXT.text, PlayerPrefs.GetInt ("CurrentCash")));
	}

	[Fact]
	public void LeaderboardAndShare () {
		Host.Boot ();
		Assert.Contains ("Leaderboards shown", Run ("LeaderBoard"));
		string shared = Run ("Share");
		// The share is printed as the calls recorded on the intent.
		Assert.Contains ("startActivity", shared);
		Assert.Contains ("setAction ACTION_SEND", shared);
		Assert.Contains ("putExtra EXTRA_TEXT, Check out", shared);
	}

	[Fact]
	public void MenuTextFromTheLanguageFileThenTheSavedLanguage () {
		Host.Boot ();
		MMTranslate translate = Object.FindObjectOfType<MMTranslate> ();
		// English texts come from Language.en.txt, and "en" is saved as the language.
		Assert.Equal (("Garage", "Back", "Are you sure?"), (translate.garage.text, translate.backShop.text, translate.sure.text));
		Assert.Equal ("en", PlayerPrefs.GetString ("Language"));

		SaveLanguage ();
		// On reload, the saved "xx" language gives the menu its texts.
		Host.Load (0);
		Assert.Equal ("Werkstatt", Object.FindObjectOfType<MMTranslate> ().garage.text);
		// Restores English for the tests that follow, since the language manager is shared.
		LanguageManager.Instance.ChangeLanguage ("en");
	}

	[Fact]
	public void RaceStartSpawnsTheCarAndWaitsPausedForTheLights () {
		Host.Boot ();
		// Car 2, tilt controls and 300 coins are saved before the race.
		PlayerPrefs.SetInt ("SelectedCar", 2);
		PlayerPrefs.SetInt ("Controls", 1);
		PlayerPrefs.SetInt ("CurrentCash", 300);
		string output = Run ("Race");
		Assert.Contains ("Interstitial ad asked for", output);
		Assert.Equal ("car2(Clone)", Game.carTransform.gameObject.name);
		Assert.Equal (Game.startPoint.position, Game.carTransform.position);
		Assert.True (Game.controlsCanvas [1].activeSelf && !Game.controlsCanvas [0].activeSelf);
		Assert.True (Game.pauseCanvas.enabled && !Game.gameCanvas.enabled && Game.startLight.enabled);
		// The race starts paused, with timeScale 0, until the lights have run.
		Assert.Equal ((0f, "1:00", "1:00", "1", "0", "300C"), (Time.timeScale, Game.timerText.text, Game.pauseTimerText.text, Game.totalStageText.text, Game.scoreText.text, Game.failCashText.text));
		Assert.Contains (SceneManager.GetActiveScene ().GetRootGameObjects (), o => o.name == "marker(Clone)");
	}

	[Fact]
	public void RoadMarkersLieAheadOfTheStartEachWithinTheBoundOfTheOneBefore () {
		StartRace ();
		RoadGenerator road = Object.FindObjectOfType<RoadGenerator> ();
		Vector3[] markers = SceneManager.GetActiveScene ().GetRootGameObjects ().Where (o => o.name == "marker(Clone)").Select (o => o.transform.position).ToArray ();
		Assert.Equal (road.markersCount, markers.Length);
		Vector3 before = road.startPoint.position;
		foreach (Vector3 marker in markers) {
			// Each marker lies exactly markerStep (20) further along z, checked to 3 decimals to
			// allow for float sums, and within maxShift (4) sideways of the one before.
			Assert.Equal (before.z + road.markerStep, marker.z, 3);
			Assert.InRange (marker.x - before.x, -road.maxShift, road.maxShift);
			before = marker;
		}
		// The shifts are random, so at least one marker is off the centre line.
		Assert.Contains (markers, marker => marker.x != 0);
	}

	[Fact]
	public void TimerTextIsMinutesAndTwoDigitSeconds () {
		StartRace (2);
		Assert.Equal ("0:50", Game.timerText.text);
		// The lights hold the clock at the start, so 45.5 s of frames take less than that off
		// 0:50.
		Run ("ResumeGame", "update 45.5");
		Assert.Equal ("0:08", Game.timerText.text);
		Run ("PauseGame");
		Assert.Equal ("0:08", Game.pauseTimerText.text);
	}

	[Fact]
	public void LightsHoldTheCarThenTimerAndScoreRunUntilTimeIsUp () {
		StartRace (2);
		// The car is given 10 m/s but stays at z 0 while the lights show, and the timer does not
		// run.
		Run ("drive 10", "ResumeGame", "update 2.5");
		Assert.Equal (("light2", 0f), (Game.startLight.sprite.name, Game.carTransform.position.z));
		Assert.Equal ("0:50", Game.timerText.text);
		Run ("update 2");
		Assert.Equal ("light0", Game.startLight.sprite.name);
		Run ("drive 10.25", "update 2");
		Assert.False (Game.startLight.enabled);
		Assert.Equal (("0:47", "42"), (Game.timerText.text, Game.scoreText.text));
		// At this stage a bonus of 50 raised the score by 100.
		Run ("Bonus 50");
		Assert.Equal ("142", Game.scoreText.text);
		// Running out the clock fails the race and shows 0:00.
		Run ("update 50");
		Assert.True (Game.failCanvas.enabled && !Game.gameCanvas.enabled);
		Assert.Equal ("0:00", Game.timerText.text);
	}

	[Fact]
	public void PauseStopsTheClockAndTheEngineSoundUntilResumed () {
		StartRace ();
		Run ("ResumeGame", "update 4.5", "drive 10.25", "update 2", "PauseGame");
		CarAudio sound = Game.carTransform.GetComponent<CarAudio> ();
		// Pausing sets timeScale to 0 and stops the engine sound.
		Assert.Equal ((0f, false, "21", "0:57"), (Time.timeScale, sound.playing, Game.pauseScoreText.text, Game.pauseTimerText.text));
		Assert.True (Game.pauseCanvas.enabled && !Game.gameCanvas.enabled);
		float z = Game.carTransform.position.z;
		// With timeScale 0, the host's frames have deltaTime 0, so the car and the clock stand
		// still.
		Run ("update 3");
		Assert.Equal ((z, "0:57"), (Game.carTransform.position.z, Game.timerText.text));
		Run ("ResumeGame");
		Assert.True (Game.gameCanvas.enabled && !Game.pauseCanvas.enabled && sound.playing);
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void RescuePutsTheCarBackUprightAndStopped () {
		StartRace ();
		Run ("ResumeGame", "update 4.5", "drive 10", "update 1", "SetRescuePoint 0 0 40");
		// The car is tipped over so the rescue is seen to reset the rotation, as well as the
		// position and velocity.
		Game.carTransform.rotation = new Quaternion { z = 1 };
		Run ("RescueCar");
		Assert.Equal (new Vector3 (0, 0, 40), Game.carTransform.position);
		Assert.Equal (Quaternion.identity, Game.carTransform.rotation);
		Assert.Equal (Vector3.zero, Game.carTransform.GetComponent<Rigidbody> ().velocity);
	}

	[Fact]
	public void FinishAddsTheTimeBonusSavesTheStageThenNextLevel () {
		StartRace (1);
		// Finishing at stage 1 saves stage 2 and records the score as the new high score.
		Run ("ResumeGame", "update 4.5", "drive 10.25", "update 2.2", "Finish");
		Assert.True (Game.finishCanvas.enabled && Game.finRecord.enabled);
		Assert.Equal (("105", "140"), (Game.timeBonusText.text, Game.finishScoreText.text));
		Assert.Equal ((2, 140, 140), (PlayerPrefs.GetInt ("CurrentStage"), PlayerPrefs.GetInt ("CurrentScore"), PlayerPrefs.GetInt ("HighScore")));
		Run ("NextLevel");
		// NextLevel reloads the race at the saved stage 2, shown as "3", with the timer for that
		// stage.
		Assert.Equal (("Level1", "3", "140", "0:50"), (SceneManager.GetActiveScene ().name, Game.finishStageText.text, Game.scoreText.text, Game.timerText.text));
	}

	[Fact]
	public void RecordMarkOnlyWhenTheScoreBeatsTheHighScore () {
		StartRace ();
		PlayerPrefs.SetInt ("HighScore", 1000);
		// The high score is saved before the reload so that the race's Start reads it.
		Host.Load (1);
		Run ("Bonus 100", "Finish");
		Assert.False (Game.finRecord.enabled);
		Assert.Equal (1000, PlayerPrefs.GetInt ("HighScore"));
		// Now the score passes 1000, so the fail screen marks a record and saves it.
		Run ("Bonus 1000", "Fail");
		Assert.True (Game.failRecord.enabled);
		Assert.Equal (1660, PlayerPrefs.GetInt ("HighScore"));
	}

	[Fact]
	public void FailThenRetryRestartOrExit () {
		StartRace (2);
		PlayerPrefs.SetInt ("CurrentCash", 1000);
		Host.Load (1);
		Run ("Fail");
		Assert.True (Game.failCanvas.enabled);
		Assert.Equal ("400", Game.retryCostTXT.text);
		Run ("BuyRetry");
		Assert.True (Game.sureCanvas.enabled && !Game.shopCanvas.enabled);
		// At stage 2, a retry costs 400, leaving 600 of 1000; the stage is kept.
		Run ("DoIt");
		Assert.Equal ((600, 2, "3"), (PlayerPrefs.GetInt ("CurrentCash"), PlayerPrefs.GetInt ("CurrentStage"), Game.finishStageText.text));

		Run ("Bonus 50", "ToDo Restart");
		Assert.Equal ("", Game.retrySureCostTXT.text);
		Run ("DoIt");
		// A restart costs nothing and clears the stage and score; cash went from 600 to 700.
		Assert.Equal ((700, 0, 0, "1"), (PlayerPrefs.GetInt ("CurrentCash"), PlayerPrefs.GetInt ("CurrentStage"), PlayerPrefs.GetInt ("CurrentScore"), Game.finishStageText.text));

		Run ("Bonus 50", "ToDo Exit", "DoIt");
		Assert.Equal ("MainMenu", SceneManager.GetActiveScene ().name);
		Assert.Equal ("750C", Menu.cashTXT.text);
	}

	[Fact]
	public void BuyRetryWithTooFewCoinsOpensTheShopAndNoCancelsTheConfirm () {
		StartRace (2);
		// With 0 coins, a retry at 400 opens the shop instead of the confirm.
		Run ("Fail", "BuyRetry");
		Assert.True (Game.shopCanvas.enabled && !Game.sureCanvas.enabled);
		Run ("ToDo Retry");
		Assert.Equal ("400", Game.retrySureCostTXT.text);
		// dontDoIt disarms the confirm, so the DoIt after it changes nothing.
		Run ("dontDoIt", "DoIt");
		Assert.False (Game.sureCanvas.enabled);
		Assert.Equal ((0, 2), (PlayerPrefs.GetInt ("CurrentCash"), PlayerPrefs.GetInt ("CurrentStage")));
	}

	[Fact]
	public void SwitchControlsShowsThatCanvasAndSavesIt () {
		StartRace ();
		Run ("SwitchControls 1");
		Assert.True (Game.controlsCanvas [1].activeSelf && !Game.controlsCanvas [0].activeSelf);
		Assert.Equal (1, PlayerPrefs.GetInt ("Controls"));
	}

	[Fact]
	public void ShopInTheRaceCreditsOnlyTheStoresAnswers () {
		StartRace ();
		// The race shop, like the menu's, credits nothing until the store answers.
		Assert.Contains ("not paid", Run ("PurchaseGoods 3"));
		Assert.Equal ("0C", Game.failCashText.text);
		Game.shopCanvas.enabled = true;
		// A delivered big_pack credits 12000 and closes the shop.
		OpenIABEventManager.purchaseSucceededEvent (new Purchase { Sku = "big_pack" });
		Assert.Equal (("12000C", 12000, false), (Game.failCashText.text, PlayerPrefs.GetInt ("CurrentCash"), Game.shopCanvas.enabled));
		OpenIABEventManager.queryInventorySucceededEvent (StoreInventory ());
		Assert.Equal (skus.Select (sku => sku + " price"), Game.priceTXT.Select (text => text.text));
	}

	[Fact]
	public void ShareScoresReportsTheHighScoreAndShowsTheLeaderboard () {
		StartRace ();
		PlayerPrefs.SetInt ("HighScore", 321);
		Host.Load (1);
		string output = Run ("shareScores");
		// The score report answers false, and the leaderboard is shown anyway.
		Assert.Contains ("Score 321 for LEADERBOARD_ID_PLACEHOLDER", output);
		Assert.Contains ("Leaderboard LEADERBOARD_ID_PLACEHOLDER shown", output);
	}

	[Fact]
	public void RaceTextFromTheLanguageFileThenTheSavedLanguage () {
		StartRace ();
		GameTranslate1 translate1 = Object.FindObjectOfType<GameTranslate1> ();
		Assert.Equal (("Restart", "Rescue car", "Yes", "Time bonus"), (Object.FindObjectOfType<GameTranslate> ().restart.text, translate1.rescueCar.text, translate1.yes.text, translate1.timeBonus.text));

		SaveLanguage ();
		Host.Load (1);
		Assert.Equal (("Neustart", "Ja"), (Object.FindObjectOfType<GameTranslate> ().restart.text, Object.FindObjectOfType<GameTranslate1> ().yes.text));
		// Restores English for the tests that follow.
		LanguageManager.Instance.ChangeLanguage ("en");
	}
}
