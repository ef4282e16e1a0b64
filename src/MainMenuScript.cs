using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour on the menu scene. Unity calls Start once before the first frame, and UI events
/// call the public methods.
/// </summary>
public class MainMenuScript : MonoBehaviour {

    /// <summary>
    /// Store product ids. Start maps each to the identical id on Google Play, and slots 0 to 3 of
    /// price, priceTXT and purchaseAmount belong to these four in order.
    /// </summary>
    private const string SKU_1 = "small_pack";
    private const string SKU_2 = "medium_pack";
    private const string SKU_3 = "big_pack";
    private const string SKU_4 = "huge_pack";

    /// <summary>
    /// Localized price strings filled by OnQueryInventorySucceededEvent and copied into priceTXT.
    /// </summary>
    public string[] price = new string[4];

    public Text[] priceTXT = new Text[4];
    /// <summary>
    /// Coins credited per pack, with slot 0 paired to SKU_1; a SKU_3 purchase adds
    /// purchaseAmount[2].
    /// </summary>
    public int[] purchaseAmount = new int[4];

    /// <summary>
    /// Given to OpenIAB as the Google store key in Start's storeKeys map.
    /// </summary>
    private const string googleKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    /// <summary>
    /// Shown by Race just before the scene load.
    /// </summary>
    public Canvas loading;
    private bool loadLVL;

    /// <summary>
    /// carButtons, carUnlockText and selectedCarImage are indexed by car number, and Start's
    /// first-launch branch addresses six cars.
    /// </summary>
    public Button[] carButtons;
    public Text[] carUnlockText;
    /// <summary>
    /// Unlock prices, indexed like the matching button arrays. They are shown on the unlock labels
    /// and in the confirm dialog, and DoThis subtracts them from currentCash.
    /// </summary>
    public int[] levelCost;
    public int[] carCost;
    public int[] colorCost;

    string menuString;
    string prevString;
    string prePrevString;
    int tempInt;

    int selectedCar;
    int selectedColor;

    string tempString;

    string levelString;
    string carsString;
    string colorsString;

    /// <summary>
    /// Names the action DoThis runs on confirmation: "Exit", "BuyCar", "BuyLevel" or "BuyColor".
    /// Any other value only hides sureCanvas.
    /// </summary>
    public string toDo;
    public Text sureString;

    public Button[] levelButtons;
    public Text[] levelUnlockText;
    public Image[] selectedLevelImage;

    public Button[] colorButtons;
    public Text[] colorUnlockText;
    public Image[] selectedCarImage;
    public Image[] selectedColorImage;

    /// <summary>
    /// Unlock state per item, loaded from the OpenedLevels, OwnedCars and OpenedColors strings;
    /// index i matches character i of the saved string.
    /// </summary>
    public bool[] openedLevels;
    public bool[] openedCars;
    public bool[] openedColors;

    bool allUnlocked;

    public int menuDepth;

    /// <summary>
    /// Quality level index saved under the Shadows key: 1 with the shadows toggle on, 0 with it
    /// off.
    /// </summary>
    private int graphQuality;
    public Slider GraphicsSlider;

    public int menuLev;

    private MusicScript musScript;

    private Slider volumeGO;
    private Toggle soundGO;
    private Toggle shadowsGO;

    private float musicVolume;
    private float soundVolume;

    string tempPrice;
    string allPrice;
    public Text priceOfAll;

    int currentLevel;
    int currentStage;

    /// <summary>
    /// 0 for on-screen buttons and 1 for tilt, saved under the Controls key.
    /// </summary>
    public int controls;

    public Scrollbar carsScrollbar;
    public Scrollbar levelsScrollbar;

    /// <summary>
    /// Canvas to reopen from Back or after a store purchase; null means return to mainMenuCanvas.
    /// </summary>
    public Canvas prevCanvas;
    public Canvas currentCanvas;
    public Canvas mainMenuCanvas;

    /// <summary>
    /// Coin balance, mirrored in cashTXT with a C suffix and saved to CurrentCash after each
    /// change.
    /// </summary>
    int currentCash;
    public Text cashTXT;

    /// <summary>
    /// Items staged by the Select methods for the pending confirmation; DoThis reads them without
    /// checking the price again.
    /// </summary>
    int carToBuy;
    int colorToBuy;
    int levelToBuy;

    public Canvas garageCanvas;
    public Canvas levelsCanvas;
    public Canvas colorCanvas;
    public Canvas shopCanvas;
    public Canvas sureCanvas;

    public Toggle buttonControls;
    public Toggle tiltControls;

    UnityEngine.SceneManagement.Scene tempScene;

    public Image selectedColorIco;
    /// <summary>
    /// Tint per color index, applied to selectedColorIco whenever a color is loaded or selected.
    /// </summary>
    public Color[] colorsS;

    // Use this for initialization
    void Start() {

        // Play Games is built with a default configuration, initialized and then activated so that
        // Social calls route to it; the sign-in callback ignores its result.
        var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) => {
        });

        menuDepth = 0;

        // OpenIAB is limited to the Google store and prefers the installer store; inventory checks
        // wait up to 20 s and store discovery up to 10 s.
        OnePF.Options options = new OnePF.Options();

        options.checkInventoryTimeoutMs = 20000;
        options.discoveryTimeoutMs = 10000;

        options.verifyMode = OnePF.OptionsVerifyMode.VERIFY_EVERYTHING;

        options.prefferedStoreNames = new string[] { OnePF.OpenIAB_Android.STORE_GOOGLE };
        options.availableStoreNames = new string[] { OnePF.OpenIAB_Android.STORE_GOOGLE };
        options.storeKeys = new System.Collections.Generic.Dictionary<string, string> { { OnePF.OpenIAB_Android.STORE_GOOGLE, googleKey } };
        options.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;

        // Each SKU is mapped to the same id on Google Play before init is called.
        OnePF.OpenIAB.mapSku(SKU_1, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_1);
        OnePF.OpenIAB.mapSku(SKU_2, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_2);
        OnePF.OpenIAB.mapSku(SKU_3, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_3);
        OnePF.OpenIAB.mapSku(SKU_4, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_4);

        OnePF.OpenIAB.init(options);

        // Subscribed after init. OnBillingSupported starts the inventory query whose result
        // reaches OnQueryInventorySucceededEvent.
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;

        OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;

        OpenIABEventManager.billingSupportedEvent += OnBillingSupported;

        // GameObject.Find returns only active objects, so the shadows toggle must be active in the
        // scene when Start runs.
        shadowsGO = GameObject.Find("ShadowsToggle").GetComponent<Toggle>();

        // A first launch stores quality 1 and turns the toggle on. Later launches restore the
        // saved level and treat any value other than 1 as off.
        if (!PlayerPrefs.HasKey("Shadows"))
        {
            PlayerPrefs.SetInt("Shadows", 1);
            graphQuality = 1;
            QualitySettings.SetQualityLevel(graphQuality);
            shadowsGO.isOn = true;
        }
        else if (PlayerPrefs.HasKey("Shadows"))
        {
            graphQuality = PlayerPrefs.GetInt("Shadows");
            QualitySettings.SetQualityLevel(graphQuality);
            if (graphQuality == 1)
            {
                shadowsGO.isOn = true;
            }
            else
            {
                shadowsGO.isOn = false;
            }
        }

        // A saved Controls value other than 0 or 1 sets controls but leaves both toggles as they
        // were.
        if (!PlayerPrefs.HasKey("Controls"))
        {
            PlayerPrefs.SetInt("Controls", 0);
            controls = 0;
            buttonControls.isOn = true;
            tiltControls.isOn = false;
        }
        else if (PlayerPrefs.HasKey("Controls"))
        {
            controls = PlayerPrefs.GetInt("Controls");

            if (controls == 0)
            {
                buttonControls.isOn = true;
                tiltControls.isOn = false;
            }
            else if (controls == 1)
            {
                buttonControls.isOn = false;
                tiltControls.isOn = true;
            }
        }

        // On first launch selectedCar still holds its default of 0, so car 0 gets the selection
        // marker.
        if (!PlayerPrefs.HasKey("SelectedCar"))
        {
            PlayerPrefs.SetInt("SelectedCar", 0);
            for (int i = 0; i < selectedCarImage.Length; i++)
            {
                selectedCarImage[i].enabled = false;
            }
            selectedCarImage[selectedCar].enabled = true;
        }
        else if (PlayerPrefs.HasKey("SelectedCar"))
        {
            selectedCar = PlayerPrefs.GetInt("SelectedCar");
            print("Selected car = " + selectedCar);
            for (int i = 0; i < selectedCarImage.Length; i++)
            {
                selectedCarImage[i].enabled = false;
            }
            selectedCarImage[selectedCar].enabled = true;
            // The scroll position derives from the car index. With numberOfSteps 6, car 0 gives 0,
            // car 5 gives 1/5 = 0.2, and car 2 gives (2 + 1) / 5 = 0.6.
            if (selectedCar == 0)
            {
                carsScrollbar.value = 0;
            }
            else if (selectedCar == 5)
            {
                carsScrollbar.value = 1f / (carsScrollbar.numberOfSteps - 1);
            }
            else
            {
                carsScrollbar.value = ((selectedCar * 1f) + 1) / (carsScrollbar.numberOfSteps - 1);
            }
        }

        // Color markers work like car markers, and the saved index also picks the icon tint from
        // colorsS.
        if (!PlayerPrefs.HasKey("SelectedColor"))
        {
            PlayerPrefs.SetInt("SelectedColor", 0);
            selectedColor = 0;
            for (int i = 0; i < selectedColorImage.Length; i++)
            {
                selectedColorImage[i].enabled = false;
            }
            selectedColorImage[selectedColor].enabled = true;
            selectedColorIco.color = colorsS[selectedColor];
        }
        else if (PlayerPrefs.HasKey("SelectedColor"))
        {
            selectedColor = PlayerPrefs.GetInt("SelectedColor");
            for (int i = 0; i < selectedColorImage.Length; i++)
            {
                selectedColorImage[i].enabled = false;
            }
            selectedColorImage[selectedColor].enabled = true;
            selectedColorIco.color = colorsS[selectedColor];
        }

        // A first launch owns only car 0 ("100000"). Every car button stays clickable so locked
        // cars can be bought, and price labels show on cars 1 to 5.
        if (!PlayerPrefs.HasKey("OwnedCars"))
        {
            PlayerPrefs.SetString("OwnedCars", "100000");

            openedCars = new bool[6] { true, false, false, false, false, false };

            carButtons[0].interactable = true;
            carButtons[1].interactable = true;
            carButtons[2].interactable = true;
            carButtons[3].interactable = true;
            carButtons[4].interactable = true;
            carButtons[5].interactable = true;

            carUnlockText[0].text = string.Empty + carCost[0];
            carUnlockText[1].text = string.Empty + (carCost[1]);
            carUnlockText[2].text = string.Empty + (carCost[2]);
            carUnlockText[3].text = string.Empty + (carCost[3]);
            carUnlockText[4].text = string.Empty + (carCost[4]);
            carUnlockText[5].text = string.Empty + (carCost[5]);

            carUnlockText[0].enabled = false;
            carUnlockText[1].enabled = true;
            carUnlockText[2].enabled = true;
            carUnlockText[3].enabled = true;
            carUnlockText[4].enabled = true;
            carUnlockText[5].enabled = true;
        }
        else if (PlayerPrefs.HasKey("OwnedCars"))
        {

            carsString = string.Empty;
            carsString = PlayerPrefs.GetString("OwnedCars");

            // Any character other than '0' counts as owned, and the array takes the saved string's
            // length. Null entries in carButtons or carUnlockText are skipped.
            openedCars = new bool[carsString.Length];
            print(carsString);
            for (int i = 0; i < carsString.Length; i++)
            {
                if (carsString[i] != '0')
                {
                    openedCars[i] = true;
                    if (carButtons[i])
                    {
                        carButtons[i].interactable = true;
                    }
                    if (carUnlockText[i])
                    {
                        carUnlockText[i].enabled = false;
                    }
                }
                else
                {
                    openedCars[i] = false;
                    if (carButtons[i])
                    {
                        carButtons[i].interactable = true;
                    }
                    if (carUnlockText[i])
                    {
                        carUnlockText[i].text = string.Empty + carCost[i];
                        carUnlockText[i].enabled = true;
                    }
                }
            }

            // A string shorter than six characters is widened to six slots, with the missing cars
            // locked, and the padded string is saved back; "11" becomes "110000".
            if (carsString.Length < 6)
            {
                openedCars = new bool[6];
                for (int i = 0; i < carsString.Length; i++)
                {
                    if (carsString[i] != '0')
                    {
                        openedCars[i] = true;
                        if (carButtons[i])
                        {
                            carButtons[i].interactable = true;
                        }
                        if (carUnlockText[i])
                        {
                            carUnlockText[i].enabled = false;
                        }
                    }
                    else
                    {
                        openedCars[i] = false;
                        if (carButtons[i])
                        {
                            carButtons[i].interactable = true;
                        }
                        if (carUnlockText[i])
                        {
                            carUnlockText[i].text = string.Empty + carCost[i];
                            carUnlockText[i].enabled = true;
                        }
                    }
                }

                carsString = string.Empty;

                for (int i = 0; i < openedCars.Length; i++)
                {
                    if (openedCars[i])
                    {
                        // Appending an int to a string adds its digit, so each slot becomes '1' or
                        // '0'.
                        carsString += 1;
                    }
                    else
                    {
                        carsString += 0;
                    }
                }
                PlayerPrefs.SetString("OwnedCars", carsString);
            }

        }

        // Only level 0 is open by default. A shorter saved string is padded with '0' to five
        // characters and saved, so "11" becomes "11000".
        if (!PlayerPrefs.HasKey("OpenedLevels"))
        {
            PlayerPrefs.SetString("OpenedLevels", "10000");
            openedLevels = new bool[5];
            openedLevels[0] = true;
        }
        else if (PlayerPrefs.HasKey("OpenedLevels"))
        {
            levelString = string.Empty;
            levelString = PlayerPrefs.GetString("OpenedLevels");

            if (levelString.Length < 5)
            {
                while (levelString.Length < 5)
                {
                    levelString = levelString + 0;
                    PlayerPrefs.SetString("OpenedLevels", levelString);
                }
            }

            openedLevels = new bool[levelString.Length];
            for (int i = 0; i < levelString.Length; i++)
            {

                // Here only '0' means locked, so any other character opens the level.
                if (levelString[i] == '0')
                {
                    openedLevels[i] = false;
                }
                else
                {
                    openedLevels[i] = true;
                }
            }
        }

        // Colors use the same scheme with ten slots. On first launch the color price labels keep
        // their scene state.
        if (!PlayerPrefs.HasKey("OpenedColors"))
        {
            PlayerPrefs.SetString("OpenedColors", "1000000000");
            openedColors = new bool[10];
            openedColors[0] = true;
        }
        else if (PlayerPrefs.HasKey("OpenedColors"))
        {
            colorsString = string.Empty;
            colorsString = PlayerPrefs.GetString("OpenedColors");

            if (colorsString.Length < 10)
            {
                while (colorsString.Length < 10)
                {
                    colorsString = colorsString + 0;
                }
                PlayerPrefs.SetString("OpenedColors", colorsString);
            }

            openedColors = new bool[colorsString.Length];
            for (int i = 0; i < colorsString.Length; i++)
            {

                // Every label gets its price text, but only locked colors show it.
                if (colorsString[i] == '0')
                {
                    openedColors[i] = false;
                    colorUnlockText[i].text = string.Empty + colorCost[i];
                    colorUnlockText[i].enabled = true;
                }
                else
                {
                    openedColors[i] = true;
                    colorUnlockText[i].text = string.Empty + colorCost[i];
                    colorUnlockText[i].enabled = false;
                }
            }
        }

        // The saved level index picks the marker and scrolls the level list; with numberOfSteps 5,
        // level 2 gives 2 / 4 = 0.5.
        if (!PlayerPrefs.HasKey("CurrentLevel"))
        {
            PlayerPrefs.SetInt("CurrentLevel", 0);
            currentLevel = 0;
            for (int i = 0; i < selectedLevelImage.Length; i++)
            {
                selectedLevelImage[i].enabled = false;
            }
            selectedLevelImage[currentLevel].enabled = true;
        }
        else if (PlayerPrefs.HasKey("CurrentLevel"))
        {
            currentLevel = PlayerPrefs.GetInt("CurrentLevel");
            for (int i = 0; i < selectedLevelImage.Length; i++)
            {
                selectedLevelImage[i].enabled = false;
            }
            selectedLevelImage[currentLevel].enabled = true;
            levelsScrollbar.value = (currentLevel * 1f) / (levelsScrollbar.numberOfSteps - 1);
        }

        // Lock labels follow openedLevels for each level button, so openedLevels needs at least as
        // many entries as levelButtons.
        for (int i = 0; i < levelButtons.Length; i++)
        {
            if (!openedLevels[i])
            {
                levelUnlockText[i].enabled = true;
            }
            else
            {
                levelUnlockText[i].enabled = false;
            }
        }

        // A first launch starts with 0 coins.
        if (!PlayerPrefs.HasKey("CurrentCash"))
        {
            PlayerPrefs.SetInt("CurrentCash", 0);
            currentCash = 0;
            cashTXT.text = string.Empty + currentCash + "C";
        }
        else if (PlayerPrefs.HasKey("CurrentCash"))
        {
            currentCash = PlayerPrefs.GetInt("CurrentCash");
            cashTXT.text = string.Empty + currentCash + "C";
        }

        // Sound is stored as a float volume of 1 or 0. Only exactly 1 shows the toggle on, and the
        // value goes straight to AudioListener.volume.
        if (!PlayerPrefs.HasKey("Sound"))
        {
            soundVolume = 1;
            AudioListener.volume = soundVolume;
            PlayerPrefs.SetFloat("Sound", soundVolume);
            soundGO = GameObject.Find("SoundToggle").GetComponent<Toggle>();
            soundGO.isOn = true;
        }
        else if (PlayerPrefs.HasKey("Sound"))
        {
            soundVolume = PlayerPrefs.GetFloat("Sound");

            soundGO = GameObject.Find("SoundToggle").GetComponent<Toggle>();
            if (soundVolume == 1)
            {
                soundGO.isOn = true;
            }
            else
            {
                soundGO.isOn = false;
            }

            AudioListener.volume = soundVolume;
        }
    }

    // Update is called once per frame
    void Update() {

    }

    public void UnlockLevels() {
    }

    public void UnlockCars() {
    }

    public void UnlockColors() {
    }

    /// <summary>
    /// An owned car becomes selected, gets the marker and is saved. For a locked car, if
    /// currentCash covers carCost the car is staged for DoThis and the confirm canvas shows the
    /// price. Otherwise the garage closes and the shop opens, with the garage remembered for the
    /// return trip; with cash 500 and cost 800, the shop opens.
    /// </summary>
    public void SelectCar(int carNumber) {
        if (openedCars[carNumber]) {
            selectedCar = carNumber;
            for (int i = 0; i < carButtons.Length; i++) {
                selectedCarImage[i].enabled = false;
            }
            selectedCarImage[selectedCar].enabled = true;
            PlayerPrefs.SetInt("SelectedCar", selectedCar);
        }
        else {
            if (carCost[carNumber] <= currentCash) {
                carToBuy = carNumber;
                ToDo("BuyCar");
                sureString.text = string.Empty + carCost[carNumber];
                sureCanvas.enabled = true;
            }
            else {
                prevCanvas = garageCanvas;
                garageCanvas.enabled = false;
                shopCanvas.enabled = true;
            }
        }
    }

    /// <summary>
    /// Same flow as SelectCar for colors. A selected color also retints selectedColorIco, and too
    /// little cash opens the shop from the color canvas.
    /// </summary>
    public void SelectColor(int colorNumber) {
        if (openedColors[colorNumber]) {
            selectedColor = colorNumber;
            for (int i = 0; i < colorButtons.Length; i++) {
                selectedColorImage[i].enabled = false;
            }
            selectedColorImage[selectedColor].enabled = true;
            PlayerPrefs.SetInt("SelectedColor", selectedColor);
            selectedColorIco.color = colorsS[selectedColor];
        }
        else {
            if (colorCost[colorNumber] <= currentCash) {
                colorToBuy = colorNumber;
                ToDo("BuyColor");
                sureString.text = string.Empty + colorCost[colorNumber];
                sureCanvas.enabled = true;
            }
            else {
                prevCanvas = colorCanvas;
                colorCanvas.enabled = false;
                shopCanvas.enabled = true;
            }
        }
    }

    /// <summary>
    /// Same flow for levels; Race turns the chosen level index into the scene it loads.
    /// </summary>
    public void SelectLevel(int levelNumber) {
        if (openedLevels[levelNumber]) {
            currentLevel = levelNumber;
            for (int i = 0; i < levelButtons.Length; i++) {
                selectedLevelImage[i].enabled = false;
            }
            selectedLevelImage[currentLevel].enabled = true;
            PlayerPrefs.SetInt("CurrentLevel", currentLevel);
        }
        else {
            if (levelCost[levelNumber] <= currentCash) {
                levelToBuy = levelNumber;
                ToDo("BuyLevel");
                sureString.text = string.Empty + levelCost[levelNumber];
                sureCanvas.enabled = true;
            }
            else {
                prevCanvas = levelsCanvas;
                levelsCanvas.enabled = false;
                shopCanvas.enabled = true;
            }
        }
    }

    public void ExitApp() {
        Application.Quit();
    }

    /// <summary>
    /// Moves by value / numberOfSteps, so with 6 steps a value of 1 shifts by about 0.167. A move
    /// that would go below 0 is ignored.
    /// </summary>
    public void CarScrollbarMove(float value) {
        if ((carsScrollbar.value + (value / (carsScrollbar.numberOfSteps))) >= 0) {
            carsScrollbar.value = carsScrollbar.value + (value / (carsScrollbar.numberOfSteps));
        }
    }

    /// <summary>
    /// Same stepping as CarScrollbarMove, applied to the level list.
    /// </summary>
    public void levelsScrollbarMove(float value) {
        if ((levelsScrollbar.value + (value / (levelsScrollbar.numberOfSteps))) >= 0) {
            levelsScrollbar.value = levelsScrollbar.value + (value / (levelsScrollbar.numberOfSteps));
        }
    }

    public void RememberCanvas(Canvas canvasToRemember) {
        prevCanvas = canvasToRemember;
    }

    /// <summary>
    /// Set by a button before the confirm canvas is shown (for example "Exit"); the Select methods
    /// set it for purchases.
    /// </summary>
    public void ToDo(string str) {
        toDo = str;
    }

    public void DoThis() {
        if (toDo == "Exit") {
            Application.Quit();
        }
        else if (toDo == "BuyCar") {
            openedCars[carToBuy] = true;
            // SelectCar made the affordability check before staging, so this only subtracts.
            currentCash = currentCash - carCost[carToBuy];
            cashTXT.text = string.Empty + currentCash + "C";
            PlayerPrefs.SetInt("CurrentCash", currentCash);
            selectedCar = carToBuy;

            // Rebuilds the '1'/'0' string from openedCars; owning cars 0 and 2 of six saves
            // "101000".
            tempString = string.Empty;
            for (int i = 0; i < openedCars.Length; i++) {
                if (openedCars[i]) {
                    tempString += 1;
                }
                else {
                    tempString += 0;
                }
            }
            PlayerPrefs.SetString("OwnedCars", tempString);

            carUnlockText[carToBuy].enabled = false;
            selectedCar = carToBuy;
            for (int i = 0; i < carButtons.Length; i++) {
                selectedCarImage[i].enabled = false;
            }
            selectedCarImage[selectedCar].enabled = true;
            PlayerPrefs.SetInt("SelectedCar", selectedCar);
        }
        else if (toDo == "BuyLevel") {
            openedLevels[levelToBuy] = true;
            currentCash = currentCash - levelCost[levelToBuy];
            cashTXT.text = string.Empty + currentCash + "C";
            PlayerPrefs.SetInt("CurrentCash", currentCash);

            tempString = string.Empty;
            for (int i = 0; i < openedLevels.Length; i++) {
                if (openedLevels[i]) {
                    tempString += 1;
                }
                else {
                    tempString += 0;
                }
            }
            PlayerPrefs.SetString("OpenedLevels", tempString);

            levelUnlockText[levelToBuy].enabled = false;
            currentLevel = levelToBuy;
            for (int i = 0; i < levelButtons.Length; i++) {
                selectedLevelImage[i].enabled = false;
            }
            selectedLevelImage[currentLevel].enabled = true;
            PlayerPrefs.SetInt("CurrentLevel", currentLevel);
        }
        else if (toDo == "BuyColor") {
            // This branch updates selectedColor only in memory. The SelectedColor key, marker
            // images and icon tint change when SelectColor is called.
            openedColors[colorToBuy] = true;
            currentCash = currentCash - colorCost[colorToBuy];
            cashTXT.text = string.Empty + currentCash + "C";
            PlayerPrefs.SetInt("CurrentCash", currentCash);
            selectedColor = colorToBuy;

            tempString = string.Empty;
            for (int i = 0; i < openedColors.Length; i++) {
                if (openedColors[i]) {
                    tempString += 1;
                }
                else {
                    tempString += 0;
                }
            }
            PlayerPrefs.SetString("OpenedColors", tempString);

            colorUnlockText[colorToBuy].enabled = false;
        }
        // The confirm canvas closes after every call, whatever the tag.
        sureCanvas.enabled = false;
    }

    /// <summary>
    /// Reopens the remembered canvas once and clears it, or falls back to the main menu when
    /// nothing is remembered. It does not hide the current canvas.
    /// </summary>
    public void Back() {
        if (!prevCanvas) {
            mainMenuCanvas.enabled = true;
        }
        else {
            prevCanvas.enabled = true;
            prevCanvas = null;
        }
    }

    /// <summary>
    /// buttonsToggle says which toggle changed, and the other is set to its opposite so exactly one
    /// stays on. controls is then saved as 0 for buttons or 1 for tilt.
    /// </summary>
    public void switchControls(bool buttonsToggle) {
        if (buttonsToggle) {
            tiltControls.isOn = !buttonControls.isOn;
        }
        else {
            buttonControls.isOn = !tiltControls.isOn;
        }

        if (buttonControls.isOn) {
            controls = 0;
            PlayerPrefs.SetInt("Controls", controls);
        }
        else {
            controls = 1;
            PlayerPrefs.SetInt("Controls", controls);
        }
    }

    /// <summary>
    /// Finds the toggle again by name, maps on/off to volume 1/0, applies it globally and saves it.
    /// </summary>
    public void SwitchSound() {
        soundGO = GameObject.Find("SoundToggle").GetComponent<Toggle>();
        if (soundGO.isOn) {
            soundVolume = 1;
        }
        else {
            soundVolume = 0;
        }
        AudioListener.volume = soundVolume;
        PlayerPrefs.SetFloat("Sound", soundVolume);
    }

    /// <summary>
    /// On gives quality level 1 and off gives 0. The true argument lets Unity apply expensive
    /// changes at once.
    /// </summary>
    public void SwitchShadows() {
        if (shadowsGO.isOn) {
            graphQuality = 1;
        }
        else {
            graphQuality = 0;
        }
        PlayerPrefs.SetInt("Shadows", graphQuality);
        QualitySettings.SetQualityLevel(graphQuality, true);
    }

    /// <summary>
    /// Starts a run at stage 0 with score 0, shows the loading canvas and loads by build index.
    /// Level 0 loads scene 1, so level scenes occupy build indices from 1 upward.
    /// </summary>
    public void Race() {
        currentStage = 0;
        PlayerPrefs.SetInt("CurrentStage", currentStage);
        PlayerPrefs.SetInt("CurrentScore", 0);

        loading.enabled = true;

        SceneManager.LoadScene(currentLevel + 1);
    }

    /// <summary>
    /// Looks up the MusicScript instance on each call and asks it to apply its volume.
    /// </summary>
    public void changeMusicVolume() {
        musScript = FindObjectOfType<MusicScript>();
        musScript.SetVolume();
    }

    public void resetSureString() {
        sureString.text = string.Empty;
    }

    public void LeaderBoard() {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Once billing is available, all four packs are queried, and prices and held purchases arrive
    /// in OnQueryInventorySucceededEvent.
    /// </summary>
    void OnBillingSupported() {
        Debug.Log("Billing is supported");
        OnePF.OpenIAB.queryInventory(new string[] { SKU_1, SKU_2, SKU_3, SKU_4 });
    }

    /// <summary>
    /// Credits the pack's coins, saves the balance and consumes the purchase so the pack can be
    /// bought again. The shop then closes and the remembered canvas or the main menu reopens. A SKU
    /// outside the four is not credited, but the shop still closes.
    /// </summary>
    void OnPurchaseSucceededEvent(OnePF.Purchase purchase) {
        if (purchase.Sku == SKU_1) {
            currentCash += purchaseAmount[0];
            cashTXT.text = string.Empty + currentCash + "C";
            PlayerPrefs.SetInt("CurrentCash", currentCash);
            OnePF.OpenIAB.consumeProduct(purchase);
        }
        else if (purchase.Sku == SKU_2) {
            currentCash += purchaseAmount[1];
            cashTXT.text = string.Empty + currentCash + "C";
            PlayerPrefs.SetInt("CurrentCash", currentCash);
            OnePF.OpenIAB.consumeProduct(purchase);
        }
        else if (purchase.Sku == SKU_3) {
            currentCash += purchaseAmount[2];
            cashTXT.text = string.Empty + currentCash + "C";
            PlayerPrefs.SetInt("CurrentCash", currentCash);
            OnePF.OpenIAB.consumeProduct(purchase);
        }
        else if (purchase.Sku == SKU_4) {
            currentCash += purchaseAmount[3];
            cashTXT.text = string.Empty + currentCash + "C";
            PlayerPrefs.SetInt("CurrentCash", currentCash);
            OnePF.OpenIAB.consumeProduct(purchase);
        }

        shopCanvas.enabled = false;

        if (prevCanvas) {
            prevCanvas.enabled = true;
        }
        else {
            mainMenuCanvas.enabled = true;
        }
        prevCanvas = null;
    }

    void OnQueryInventorySucceededEvent(OnePF.Inventory tempInv) {
        // Fills the four price labels first, so every SKU must have details in the inventory.
        price[0] = tempInv.GetSkuDetails(SKU_1).Price;
        priceTXT[0].text = price[0];

        price[1] = tempInv.GetSkuDetails(SKU_2).Price;
        priceTXT[1].text = price[1];

        price[2] = tempInv.GetSkuDetails(SKU_3).Price;
        priceTXT[2].text = price[2];

        price[3] = tempInv.GetSkuDetails(SKU_4).Price;
        priceTXT[3].text = price[3];

        // Credits and consumes each purchase still held in the inventory, which covers packs
        // bought but not yet consumed. Two held SKU_1 purchases add 2 × purchaseAmount[0].
        System.Collections.Generic.List<OnePF.Purchase> allItems = tempInv.GetAllPurchases();
        for (int i = 0; i < allItems.Count; i++) {
            if (allItems[i].Sku == SKU_1) {
                currentCash += purchaseAmount[0];
                cashTXT.text = string.Empty + currentCash + "C";
                PlayerPrefs.SetInt("CurrentCash", currentCash);
                OnePF.OpenIAB.consumeProduct(allItems[i]);
            }
            else if (allItems[i].Sku == SKU_2) {
                currentCash += purchaseAmount[1];
                cashTXT.text = string.Empty + currentCash + "C";
                PlayerPrefs.SetInt("CurrentCash", currentCash);
                OnePF.OpenIAB.consumeProduct(allItems[i]);
            }
            else if (allItems[i].Sku == SKU_3) {
                currentCash += purchaseAmount[2];
                cashTXT.text = string.Empty + currentCash + "C";
                PlayerPrefs.SetInt("CurrentCash", currentCash);
                OnePF.OpenIAB.consumeProduct(allItems[i]);
            }
            else if (allItems[i].Sku == SKU_4) {
                currentCash += purchaseAmount[3];
                cashTXT.text = string.Empty + currentCash + "C";
                PlayerPrefs.SetInt("CurrentCash", currentCash);
                OnePF.OpenIAB.consumeProduct(allItems[i]);
            }
        }
    }

    /// <summary>
    /// Takes a 1-based pack number, so itemNum 1 buys SKU_1, whose coins come from
    /// purchaseAmount[0]. Other numbers do nothing, and the result arrives through
    /// OnPurchaseSucceededEvent.
    /// </summary>
    public void purchaseItem(int itemNum) {
        if (itemNum == 1) {
            OnePF.OpenIAB.purchaseProduct(SKU_1);
        }
        else if (itemNum == 2) {
            OnePF.OpenIAB.purchaseProduct(SKU_2);
        }
        else if (itemNum == 3) {
            OnePF.OpenIAB.purchaseProduct(SKU_3);
        }
        else if (itemNum == 4) {
            OnePF.OpenIAB.purchaseProduct(SKU_4);
        }
    }

    /// <summary>
    /// Adds 10000 coins and saves the balance without any store purchase.
    /// </summary>
    public void tempShopTest() {
        currentCash += 10000;
        cashTXT.text = string.Empty + currentCash + "C";
        PlayerPrefs.SetInt("CurrentCash", currentCash);
    }

    /// <summary>
    /// Builds an Android ACTION_SEND intent carrying plain text and starts it from Unity's current
    /// activity, which hands the message to another app. It works only on Android, through Unity's
    /// Java bridge.
    /// </summary>
    public void Share() {

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Check out X-Avto Rally, with greate physics and awesome procedural generated level : https://play.google.com/store/apps/details?id=com.example.rallygame");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);

    }

}
