/*
 * Runs one stage of a timed driving run and keeps the run's score, stage, cash and control choice
 * in PlayerPrefs between scene loads. Start reads or seeds the saved values, spawns the chosen
 * car, builds road markers and leaves the game frozen behind the pause canvas until ResumeGame
 * lets time flow. Update then drives a four-light start countdown, the stage timer and a distance
 * score. Finish, Fail (also raised by Update when time runs out) and the other public handlers
 * freeze time, show a result canvas, bank or spend cash and reload the scene to continue. Cash can
 * also come from OpenIAB purchases, whose events are handled by callbacks subscribed in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using OnePF;
using UnityStandardAssets.Vehicles.Car;

public class GameScript : MonoBehaviour {

	//In-Game Purchases
	private const string SKU_1 = "small_pack";
	private const string SKU_2 = "medium_pack";
	private const string SKU_3 = "big_pack";
	private const string SKU_4 = "huge_pack";

	//variables
	public int retryCost;
	public float timeScoreCost;
	/// <summary>
	/// Each distance step earns (1 + currentStage * stageScoreIncrement) * levelScoreIncrement
	/// points, and Bonus scales its cost by the same factor.
	/// </summary>
	public float stageScoreIncrement;
	public float levelScoreIncrement;
	public Transform[] carsPrefabs;
	/// <summary>
	/// The stage's time budget is levelTime minus currentStage * timeDecrement, computed in Start.
	/// </summary>
	public float levelTime;
	public float minTime;
	public float timeDecrement;

	//starting lights
	public Sprite[] startingLights;
	public Image startLight;
	/// <summary>
	/// Counts down from 5 once time is running; each whole second passed swaps the start-light
	/// sprite, and the stage timer starts below 1.
	/// </summary>
	private float startTime = 5.0f;
	/// <summary>
	/// Tracks the sprite index last shown, stepping from 4 down to 0 so that each light change
	/// fires only once.
	/// </summary>
	private int startCount = 4;
	private bool startLightActive = true;

	//score&time texts
	public Text timerText;
	public Text scoreText;

	public Text pauseTimerText;
	public Text pauseScoreText;

	public Text finishScoreText;

	public Text failCashText;

	public Text timeBonusText;
	public Text failScoreText;
	public Text totalScoreText;

	public Text finishStageText;
	public Text failStageText;
	public Text totalStageText;

	public Text retryCostTXT;
	public Text retrySureCostTXT;

	public Text finRecord;
	public Text failRecord;

	/// <summary>
	/// Seconds left in the stage; going below zero triggers Fail.
	/// </summary>
	private float levelTimer;
	private bool timerRuns;

	//canvases
	public Canvas pauseCanvas;
	public Canvas gameCanvas;
	public Canvas finishCanvas;
	public Canvas failCanvas;
	public Canvas sureCanvas;
	public Canvas shopCanvas;

	public GameObject[] controlsCanvas;

	//position values
	public Vector3 rescueTransform;
	public Transform startPoint;

	//carTransforms
	public Transform carTransform;

	//smokeEffect
	public Color levelSmokeColor;
	public ParticleSystem smokePartSYstem;

	//Rigidbody
	private Rigidbody carRB;

	//number values
	private int selectedCar;
	private int currentStage;
	/// <summary>
	/// Unrounded running score, with currentScore being this value rounded, so fractional gains per
	/// step add up instead of being lost to rounding each time.
	/// </summary>
	private float tempScore;
	public int currentScore;
	/// <summary>
	/// Farthest z the car has reached; prevDistance counts how many one-unit score steps have been
	/// awarded so far.
	/// </summary>
	public float currentDistance;
	public int prevDistance;

	//Road&RoadGen
	private RoadGenerator generatorOfRoad;

	//Finish
	public float finishZ;

	//controls
	public int controls;

	//Engine sound
	private CarAudio carSND;

	//IAB variables & cash etc
	private int currentCash;
	private int retryCurrentCost;
	/// <summary>
	/// Pending action for the confirmation canvas: DoIt acts on "Exit", "Retry" or "Restart", and
	/// any other value does nothing.
	/// </summary>
	private string doString = "";
	public GameObject sureCostGO;

	private int tempStageNum;
	private int timescore;
	private int highScore;


	/// <summary>
	/// Cash granted per pack, indexed like the SKUs, so it needs at least four entries.
	/// </summary>
	public int[] purchaseAmount;
	public string[] price;
	public Text[] priceTXT;

	//Ads
	private AdScript adScr;


	/// <summary>
	/// Each saved key is seeded with a default when absent and loaded otherwise, so the values here
	/// are whatever the previous scene load wrote.
	/// </summary>
	void Start(){
		if (!PlayerPrefs.HasKey ("SelectedCar")) {
			PlayerPrefs.SetInt ("SelectedCar", 0);
			selectedCar = 0;
		} else if (PlayerPrefs.HasKey ("SelectedCar")) {
			selectedCar = PlayerPrefs.GetInt ("SelectedCar");
		}

		//spawning car
		if (!carTransform){
			// selectedCar must be a valid index into carsPrefabs; a car already assigned in the
			// scene is kept instead.
			carTransform = Instantiate (carsPrefabs [selectedCar], startPoint.position, Quaternion.identity);
		}

		//high score
		if (!PlayerPrefs.HasKey ("HighScore")) {
			PlayerPrefs.SetInt ("HighScore", 0);
			selectedCar=0;
		} else if (PlayerPrefs.HasKey ("HighScore")) {
			highScore = PlayerPrefs.GetInt ("HighScore");
		}

		//set current stage
		if (!PlayerPrefs.HasKey ("CurrentStage")) {
			PlayerPrefs.SetInt ("CurrentStage", 0);
			currentStage = 0;
		}
		else if (PlayerPrefs.HasKey ("CurrentStage")) {
			// The stage is stored zero-based and shown one-based, so saved stage 0 reads as 1.
			currentStage = PlayerPrefs.GetInt ("CurrentStage");
			tempStageNum = currentStage + 1; //text fix of current stage number
			finishStageText.text = ""+tempStageNum;
			failStageText.text = ""+tempStageNum;
			totalStageText.text = ""+tempStageNum;
		} 

		//set current score
		if (!PlayerPrefs.HasKey ("CurrentScore")) {
			PlayerPrefs.SetInt ("CurrentScore", 0);
			currentScore = 0;
			tempScore = 0;
		}
		else if (PlayerPrefs.HasKey ("CurrentScore")) {
			currentScore = PlayerPrefs.GetInt ("CurrentScore");
			tempScore = currentScore;
		} 
	
		//set current controls
		if (!PlayerPrefs.HasKey ("Controls")) {
			PlayerPrefs.SetInt ("Controls", 0);
			controls = 0;
		}
		else if (PlayerPrefs.HasKey ("Controls")) {
			controls = PlayerPrefs.GetInt ("Controls");
		} 

		if (!PlayerPrefs.HasKey ("CurrentCash")) {
			PlayerPrefs.SetInt ("CurrentCash", 0);
			currentCash = 0;
		}
		else if (PlayerPrefs.HasKey ("CurrentCash")) {
			currentCash = PlayerPrefs.GetInt ("CurrentCash");
		} 

		// Purchase, inventory and billing-support results arrive later through these OpenIAB
		// events.
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
		OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
		OpenIABEventManager.billingSupportedEvent += OnBillingSupported;

		//disable all controls canvases(for editor)
		for (int i = 0; i < controlsCanvas.Length; i++) {
			controlsCanvas [i].SetActive (false);
		}
		//set active selected controls
		controlsCanvas [controls].SetActive (true);


		//set start score
		scoreText.text = "" + currentScore;
		pauseScoreText.text = "" + currentScore;
		failCashText.text = "" + currentCash+"C";

		//roadGen
		generatorOfRoad = FindObjectOfType<RoadGenerator> ();
		generatorOfRoad.generateMarkers ();


		startTime = 5.0f;
		startLightActive = true;
		startCount = 4;
		// With timeScale at 0, Time.deltaTime is zero, so the start countdown in Update does not
		// advance until ResumeGame sets timeScale back to 1.
		Time.timeScale=0;
		pauseCanvas.enabled=true;

		// For example, levelTime 90, timeDecrement 5 and stage 2 give 80 seconds.
		levelTimer = levelTime-currentStage*timeDecrement;

		//timer text
		if ((int)(levelTimer % 60) >= 10) {
			pauseTimerText.text = "" + Mathf.FloorToInt (levelTimer / 60) + ":" + (int)(levelTimer % 60);
			timerText.text = "" + Mathf.FloorToInt (levelTimer / 60) + ":" + (int)(levelTimer % 60);
		} else {
			pauseTimerText.text = "" + Mathf.FloorToInt (levelTimer / 60) + ":0" + (int)(levelTimer % 60);
			timerText.text = "" + Mathf.FloorToInt (levelTimer / 60) + ":0" + (int)(levelTimer % 60);
		}

		timerRuns = false;

		//set rescue point
		rescueTransform = startPoint.position;

		//getting rigidbody
		carRB = carTransform.gameObject.GetComponent<Rigidbody> ();

		//get engine sounds
		carSND = carTransform.gameObject.GetComponent<CarAudio> ();

		//Particle sys
		smokePartSYstem = GameObject.Find ("ParticleBurnoutSmoke").GetComponent<ParticleSystem> ();
		if (smokePartSYstem) {
			smokePartSYstem.startColor = levelSmokeColor;
		}
			
		gameCanvas.enabled = false;

		//show Ad
		adScr = FindObjectOfType<AdScript> ();
		adScr.ShowInt ();
	}

	void Update(){

		//lightEngine
		if (startLightActive == true) {
			
			// Crosses thresholds 4, 3, 2, 1 and 0 in turn as time passes.
			startTime -= Time.deltaTime;

			// startCount guards each threshold, so the sprites are assigned once each, in index
			// order 3, 2, 1, 0.
			if (startTime < 4.0f && startCount > 3) {
				startLight.sprite = startingLights [3];
				startCount = 3;
			}
			if (startTime < 3.0f && startCount > 2) {
				startLight.sprite = startingLights [2];
				startCount = 2;
			}
			if (startTime < 2.0f && startCount > 1) {
				startLight.sprite = startingLights [1];
				startCount = 1;
			}
			if (startTime < 1.0f && startCount > 0) {
				startLight.sprite = startingLights [0];
				startCount = 0;

				// The last light starts the stage timer, one second before the light itself is
				// hidden.
				timerRuns = true;
			}
			if (startTime < 0.0f) {
				startLight.enabled = false;
				startLightActive = false;
			}
			if (startTime > 1.0f) {
				// Holds the car still until the final second of the countdown.
				carRB.velocity=Vector3.zero;
			}
		}


		if (timerRuns == true) {

			levelTimer -= Time.deltaTime;

			if (levelTimer >= 0) {
				if ((int)(levelTimer % 60) >= 10) {
					timerText.text = "" + Mathf.FloorToInt (levelTimer / 60) + ":" + (int)(levelTimer % 60);
				} else {
					timerText.text = "" + Mathf.FloorToInt (levelTimer / 60) + ":0" + (int)(levelTimer % 60);
				}
			} else if (levelTimer < 0) {
				// Fail sets timerRuns to false, so it is raised only once.
				Fail ();
			}

			// Only new forward progress counts, so driving back over ground already covered earns
			// nothing.
			if (currentDistance < carTransform.position.z) {
				currentDistance = carTransform.position.z;
				if (currentDistance > prevDistance) {
					// Adds at most one step per frame. Example: stage 2, stageScoreIncrement 0.5
					// and levelScoreIncrement 10 give (1 + 1) * 10 = 20 points.
					tempScore += ((1+currentStage*stageScoreIncrement)*levelScoreIncrement);
					currentScore = Mathf.RoundToInt(tempScore);
					prevDistance++;
					scoreText.text = ""+currentScore;
				}
			}
		}
			
	}

	/// <summary>
	/// Freezes the stage and its timer; ResumeGame undoes this.
	/// </summary>
	public void PauseGame(){
		
		timerRuns = false;
		Time.timeScale=0;
		gameCanvas.enabled=false;
		pauseCanvas.enabled=true;
		carSND.PauseSound ();
		pauseScoreText.text=""+currentScore;

		if ((int)(levelTimer % 60) >= 10) {
			pauseTimerText.text = "" + Mathf.FloorToInt (levelTimer / 60) + ":" + (int)(levelTimer % 60);
		} else {
			pauseTimerText.text = "" + Mathf.FloorToInt (levelTimer / 60) + ":0" + (int)(levelTimer % 60);
		}
	}

	public void Finish(){
		timerRuns = false;
		Time.timeScale=0;
		gameCanvas.enabled=false;
		finishCanvas.enabled=true;

		// The time bonus is the seconds left times the one-based stage: 12.4 seconds left on stage
		// 1 (shown as 2) gives round(24.8) = 25.
		timescore = Mathf.RoundToInt (levelTimer * (currentStage + 1));
		tempScore += timescore;
		currentScore = Mathf.RoundToInt (tempScore);
		// Stage and score are saved here, so the scene reload in NextLevel continues the run from
		// them.
		currentStage++;

		PlayerPrefs.SetInt ("CurrentStage", currentStage);
		PlayerPrefs.SetInt ("CurrentScore", currentScore);

		carSND.PauseSound ();

		timeBonusText.text = ""+timescore;
		finishScoreText.text = ""+currentScore;

		// A new high score is saved at once and the record label is shown.
		if (currentScore > highScore) {
			highScore = currentScore;
			PlayerPrefs.SetInt ("HighScore", highScore);
			finRecord.enabled = true;
		}
	}

	public void Fail(){
		
		timerRuns = false;
		Time.timeScale=0;
		gameCanvas.enabled=false;
		failCanvas.enabled=true;

		// The retry cost grows with the square of the zero-based stage: retryCost 10 at stage 3
		// costs 90, and stage 0 costs nothing.
		retryCurrentCost = retryCost * (currentStage * currentStage);

		retryCostTXT.text = "" + retryCurrentCost;
		retrySureCostTXT.text = "" + retryCurrentCost;


		carSND.PauseSound ();

		failScoreText.text = ""+currentScore;
		timerText.text = "0:00";

		if (currentScore > highScore) {
			highScore = currentScore;
			PlayerPrefs.SetInt ("HighScore", highScore);
			failRecord.enabled = true;
		}
	}

	/// <summary>
	/// The timer restarts only once the countdown has reached its last light; resuming during the
	/// lights leaves the start to Update.
	/// </summary>
	public void ResumeGame(){
		
		Time.timeScale=1;
		if (startTime < 1.0f) {
			timerRuns = true;
		}
		pauseCanvas.enabled=false;
		gameCanvas.enabled=true;
		carSND.PlaySound ();
	}

	public void SetRescuePoint(Vector3 rescuePoint){
		rescueTransform = rescuePoint;
	}

	/// <summary>
	/// Places the car at the last rescue point, upright with identity rotation and zero velocity.
	/// </summary>
	public void RescueCar(){
		carTransform.position=rescueTransform;
		carTransform.rotation = Quaternion.identity;
		carRB.velocity = Vector3.zero;
	}

	/// <summary>
	/// Uses the same stage scaling as distance scoring: bonusCost 5, stage 2, stageScoreIncrement
	/// 0.5 and levelScoreIncrement 10 give 5 * 2 * 10 = 100.
	/// </summary>
	public void Bonus(int bonusCost){
		tempScore += (bonusCost+bonusCost*currentStage*stageScoreIncrement)*levelScoreIncrement;
		currentScore = Mathf.RoundToInt (tempScore);
		scoreText.text = "" + currentScore;
	}

	public void NextLevel(){
		// Reloading the scene reruns Start, which reads the stage and score saved by Finish.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Banks the run's score as cash and clears the saved score and stage, so the reload begins a
	/// fresh run shown as stage 1.
	/// </summary>
	public void RestartLevel(){

		currentCash += currentScore;
		tempScore = 0;
		currentScore = 0;
		PlayerPrefs.SetInt ("CurrentCash", currentCash);
		PlayerPrefs.SetInt ("CurrentScore", 0);
		PlayerPrefs.SetInt ("CurrentStage", 0);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Spends the retry cost and reloads. Saved stage and score are unchanged, so the same stage
	/// replays with the score saved at its start.
	/// </summary>
	public void RetryLevel(){
		currentCash -= retryCurrentCost;
		PlayerPrefs.SetInt ("CurrentCash", currentCash);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}


	/// <summary>
	/// controlNum must index controlsCanvas; the choice is saved for later scenes.
	/// </summary>
	public void SwitchControls(int controlNum){
		controls = controlNum;
		//disable all controls canvases
		for (int i = 0; i < controlsCanvas.Length; i++) {
			controlsCanvas [i].SetActive (false);
		}
		//set active selected controls
		controlsCanvas [controls].SetActive (true);

		PlayerPrefs.SetInt ("Controls", controls);
	}




	/// <summary>
	/// Affordability counts the unbanked score together with cash; if the total is short, the shop
	/// opens instead of the confirmation.
	/// </summary>
	public void BuyRetry(){
		

		if (currentCash+currentScore >= retryCurrentCost) {
			sureCanvas.enabled = true;
			doString = "Retry";
		} else {
			shopCanvas.enabled = true;
		}
	}
		

	/// <summary>
	/// Banks the score as cash and loads scene 0; the saved stage and score keys are not cleared
	/// here.
	/// </summary>
	public void ExitGame(){

		currentCash += currentScore;
		tempScore = 0;
		currentScore = 0;
		PlayerPrefs.SetInt ("CurrentCash", currentCash);
		SceneManager.LoadScene(0);
	}

	//IAB
	public void PurchaseGoods(int itemNum){
		
		// itemNum 1 to 4 picks SKU_1 to SKU_4, and any other value sends nothing.
		if (itemNum == 1) {
			OpenIAB.purchaseProduct (SKU_1, "");
		} else if (itemNum == 2) {
			OpenIAB.purchaseProduct (SKU_2, "");
		} else if (itemNum == 3) {
			OpenIAB.purchaseProduct (SKU_3, "");
		} else if (itemNum == 4) {
			OpenIAB.purchaseProduct (SKU_4, "");
		}
	}

	private void OnBillingSupported() {
		Debug.Log ("Billing is supported");

		// Results come back through OnQueryInventorySucceededEvent, which fills the price labels.
		OpenIAB.queryInventory (new string[]{SKU_1, SKU_2, SKU_3, SKU_4});
	}

	/// <summary>
	/// Cash is credited and saved before the purchase is consumed through OpenIAB, so the pack can
	/// be bought again; the shop closes for any SKU.
	/// </summary>
	private void OnPurchaseSucceededEvent(Purchase purchase) {
		if (purchase.Sku == SKU_1) {
			currentCash += purchaseAmount [0];
			failCashText.text = "" + currentCash+"C";
			PlayerPrefs.SetInt ("CurrentCash", currentCash);
			OpenIAB.consumeProduct(purchase);
		}
		else if (purchase.Sku == SKU_2)	{
			currentCash += purchaseAmount [1];
			failCashText.text = "" + currentCash+"C";
			PlayerPrefs.SetInt ("CurrentCash", currentCash);
			OpenIAB.consumeProduct(purchase);
		}
		else if (purchase.Sku == SKU_3) {
			currentCash += purchaseAmount [2];
			failCashText.text = "" + currentCash+"C";
			PlayerPrefs.SetInt ("CurrentCash", currentCash);
			OpenIAB.consumeProduct(purchase);
		}
		else if (purchase.Sku == SKU_4) {
			currentCash += purchaseAmount [3];
			failCashText.text = "" + currentCash+"C";
			PlayerPrefs.SetInt ("CurrentCash", currentCash);
			OpenIAB.consumeProduct(purchase);
		}

		shopCanvas.enabled = false;
	}


	private void OnQueryInventorySucceededEvent(Inventory tempInv) {

		// Shows the store's localized price strings; indices 0 to 3 follow SKU_1 to SKU_4, so
		// price and priceTXT need four entries each.
		price [0] = tempInv.GetSkuDetails (SKU_1).Price;
		priceTXT [0].text = price [0];
		price [1] = tempInv.GetSkuDetails (SKU_2).Price;
		priceTXT [1].text = price [1];
		price [2] = tempInv.GetSkuDetails (SKU_3).Price;
		priceTXT [2].text = price [2];
		price [3] = tempInv.GetSkuDetails (SKU_4).Price;
		priceTXT [3].text = price [3];
	}
		
	//Social
	public void shareScores(){

		// The leaderboard is shown whether or not the score report succeeded.
		Social.ReportScore (highScore, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
			PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
		});
	}
		

	/// <summary>
	/// Opens the confirmation canvas for an action; the cost line is filled only for "Retry" and
	/// blanked for any other action.
	/// </summary>
	public void ToDo(string toDoString){
		doString = toDoString;

		if (toDoString != "Retry") {
			retrySureCostTXT.text = "";
		} else if (toDoString == "Retry") {
			retrySureCostTXT.text = "" + retryCurrentCost;
		}
		sureCanvas.enabled = true;
	}

	public void DoIt(){
		if (doString == "Exit") {
			ExitGame();
		} else if (doString == "Retry") {
			RetryLevel ();
		} else if (doString == "Restart") {
			RestartLevel ();
		} 
	}

	/// <summary>
	/// Clears the pending action and hides the confirmation canvas.
	/// </summary>
	public void dontDoIt(){
		doString = "";
		sureCanvas.enabled = false;
	}

}
