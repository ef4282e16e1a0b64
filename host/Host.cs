// The host example: it plays the Unity engine's part for the game's scripts. It builds the two kinds of
// scene as the editor would, runs Start and the frames, and routes typed commands to the scripts'
// public methods as the scenes' buttons, toggles and triggers would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Object = UnityEngine.Object;

public static class Host {

	/// <summary>
	/// The scene whose scripts have had Start. Run compares the active scene with it after each
	/// command, so a command that loads a scene gets Start run there once. The comparison is by
	/// reference and every load makes a new Scene, so reloading the same scene counts too.
	/// </summary>
	static Scene started;

	// array lengths by a part of the field's name: 6 cars, 10 colours, 5 levels, 4 shop packs, 2 controls
	static readonly Dictionary<string, int> lengths = new Dictionary<string, int> {
		{ "car", 6 }, { "Car", 6 }, { "olor", 10 }, { "evel", 5 }, { "price", 4 }, { "controls", 2 } };

	public static void Main () {
		Boot ();
		Console.WriteLine ("Main menu. Commands: <Method> [args], set <toggle or slider> <value>, update <seconds>, drive <m/s>, show.");
		string line;
		while (!Application.quitCalled && (line = Console.ReadLine ()) != null) {
			try {
				Run (line);
			} catch (Exception e) {
				// Reflection wraps a script's exception in TargetInvocationException, so the inner
				// message is printed, and the loop goes on with the next line.
				Console.WriteLine ("error: " + (e.InnerException ?? e).Message);
			}
		}
	}

	// a first start: nothing saved, no store answers registered, the main menu
	public static void Boot () {
		// Saved values and store handlers are cleared so that every boot, each test's included,
		// starts as a first install with no handler left from an earlier scene.
		PlayerPrefs.DeleteAll ();
		Application.quitCalled = false;
		OpenIABEventManager.purchaseSucceededEvent = null;
		OpenIABEventManager.queryInventorySucceededEvent = null;
		OpenIABEventManager.billingSupportedEvent = null;
		// Build index 0 is the menu, and 1 to 5 are Level1 to Level5, all built by BuildLevel, so
		// Load(1) gives Level1.
		SceneManager.scenesInBuild = new List<(string name, Action build)> { ("MainMenu", BuildMenu) };
		for (int i = 1; i <= 5; i++) {
			SceneManager.scenesInBuild.Add (("Level" + i, BuildLevel));
		}
		Load (0);
	}

	public static void Load (int scene) {
		SceneManager.LoadScene (scene);
		StartScene ();
	}

	public static void Run (string line) {
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		if (words [0] == "update") {
			// Simulated time runs in 0.02 s frames, rounded to the nearest count: "update 2.5"
			// runs 125 frames.
			for (int frame = (int)Math.Round (Number (words [1]) / 0.02f); frame > 0; frame--) {
				Frame ();
			}
		} else if (words [0] == "drive") {
			// Only the race scene has a GameScript; anywhere else this throws and Main prints the
			// error. The car then moves only as Frame applies this velocity.
			Object.FindObjectOfType<GameScript> ().carTransform.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, Number (words [1]));
		} else if (words [0] == "set") {
			// Controls are found by object name, which Wire sets to the script field's name, such
			// as "volumeSlider". Setting a value calls no handler, so the handler is typed next as
			// a command of its own.
			GameObject control = GameObject.Find (words [1]);
			if (control.GetComponent<Toggle> ()) {
				control.GetComponent<Toggle> ().isOn = bool.Parse (words [2]);
			} else {
				control.GetComponent<Slider> ().value = Number (words [2]);
			}
		} else if (words [0] == "show") {
			Show ();
		} else {
			Call (words [0], new Queue<string> (words.Skip (1)));
		}
		if (SceneManager.GetActiveScene () != started) {
			StartScene ();
		}
	}

	static void StartScene () {
		started = SceneManager.GetActiveScene ();
		// Components reads the root objects once, when the loop starts, so objects made during
		// Start, such as the spawned car, get no Start call.
		foreach (MonoBehaviour script in Components<MonoBehaviour> ()) {
			Invoke (script, "Start");
		}
	}

	static void Frame () {
		// A paused game has timeScale 0, so deltaTime is 0 and neither script timers nor bodies
		// advance.
		Time.deltaTime = 0.02f * Time.timeScale;
		foreach (MonoBehaviour script in Components<MonoBehaviour> ()) {
			Invoke (script, "Update");
		}
		// The only physics: after all Updates, each body moves by velocity times deltaTime, with
		// no gravity or collision. At 10 m/s, "update 1" (50 frames) moves a body 10 units along
		// z.
		foreach (Rigidbody body in Components<Rigidbody> ()) {
			body.transform.position += body.velocity * Time.deltaTime;
		}
	}

	static void Invoke (MonoBehaviour script, string method) {
		script.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (script, null);
	}

	static IEnumerable<T> Components<T> () {
		return SceneManager.GetActiveScene ().GetRootGameObjects ().SelectMany (o => o.GetComponents<T> ());
	}

	// the first script of the scene that has the method; an object argument names a field of that script
	static void Call (string name, Queue<string> words) {
		foreach (MonoBehaviour script in Components<MonoBehaviour> ()) {
			// Public and DeclaredOnly: only methods the script's own class declares are callable,
			// so inherited ones such as print are not. The first script in scene order that has
			// the method is used.
			MethodInfo method = script.GetType ().GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (method != null) {
				// Parameters take words from the queue in order; spare words are ignored, and too
				// few make Dequeue throw.
				method.Invoke (script, method.GetParameters ().Select (p => Argument (script, p.ParameterType, words)).ToArray ());
				return;
			}
		}
		Console.WriteLine ("No script here has " + name + ".");
	}

	static object Argument (MonoBehaviour script, Type type, Queue<string> words) {
		if (type == typeof (Vector3)) {
			// A Vector3 takes three words: "SetRescuePoint 0 0 40" passes (0, 0, 40).
			return new Vector3 (Number (words.Dequeue ()), Number (words.Dequeue ()), Number (words.Dequeue ()));
		}
		if (typeof (Object).IsAssignableFrom (type)) {
			// "RememberCanvas colorCanvas" passes that script's colorCanvas field.
			return script.GetType ().GetField (words.Dequeue ()).GetValue (script);
		}
		// Anything else is converted from text: "SelectCar 1" passes the int 1, and
		// "switchControls false" passes a bool.
		return Convert.ChangeType (words.Dequeue (), type, CultureInfo.InvariantCulture);
	}

	static float Number (string word) {
		return float.Parse (word, CultureInfo.InvariantCulture);
	}

	static void Show () {
		Console.WriteLine ("canvases: " + string.Join (", ", Components<Canvas> ().Where (c => c.enabled && c.gameObject.activeSelf).Select (c => c.gameObject.name)));
		foreach (Image image in Components<Image> ().Where (i => i.enabled)) {
			Console.WriteLine ("  image " + image.gameObject.name + ": " + (image.sprite ? image.sprite.name : image.color.ToString ()));
		}
		foreach (Text text in Components<Text> ().Where (t => t.enabled && t.text != "")) {
			Console.WriteLine ("  " + text.gameObject.name + ": " + text.text);
		}
		Console.WriteLine ("toggles: " + string.Join (", ", Components<Toggle> ().Select (t => t.gameObject.name + (t.isOn ? " on" : " off"))));
		Console.WriteLine ("quality level " + QualitySettings.GetQualityLevel () + ", sound volume " + AudioListener.volume
			+ string.Concat (Components<AudioSource> ().Select (music => ", music volume " + music.volume)));
	}

	static void BuildMenu () {
		GameObject menu = new GameObject ("MainMenu");
		MainMenuScript script = menu.AddComponent<MainMenuScript> ();
		script.carCost = new int[] { 0, 500, 1500, 3000, 6000, 10000 };
		script.colorCost = new int[] { 0, 100, 150, 200, 300, 400, 500, 700, 900, 1200 };
		script.levelCost = new int[] { 0, 1000, 2500, 5000, 8000 };
		script.purchaseAmount = new int[] { 1000, 5000, 12000, 30000 };
		// Ten colours running from (0, 0.5, 1) at i = 0 to (1, 0.5, 0) at i = 9.
		script.colorsS = Enumerable.Range (0, 10).Select (i => new Color (i / 9f, 0.5f, 1 - i / 9f, 1)).ToArray ();
		// These toggles are not made by Wire; commands reach them as "set ShadowsToggle" and "set
		// SoundToggle".
		new GameObject ("ShadowsToggle").AddComponent<Toggle> ();
		new GameObject ("SoundToggle").AddComponent<Toggle> ();
		Wire (script);
		Wire (menu.AddComponent<MMTranslate> ());
		Wire (menu.AddComponent<MusicScript> ());
		// Wire leaves every canvas it adds disabled, so the main menu is switched on to be the
		// first screen.
		script.mainMenuCanvas.enabled = true;
		script.carsScrollbar.numberOfSteps = 6;
		script.levelsScrollbar.numberOfSteps = 5;
	}

	static void BuildLevel () {
		GameObject level = new GameObject ("Level");
		GameScript game = level.AddComponent<GameScript> ();
		game.levelTime = 60;
		game.timeDecrement = 5;
		game.minTime = 20;
		game.retryCost = 100;
		game.stageScoreIncrement = 0.5f;
		game.levelScoreIncrement = 1;
		game.purchaseAmount = new int[] { 1000, 5000, 12000, 30000 };
		game.price = new string[4];
		game.levelSmokeColor = new Color (0.6f, 0.5f, 0.4f, 1);
		game.startingLights = Enumerable.Range (0, 4).Select (i => new Sprite { name = "light" + i }).ToArray ();
		game.startPoint = new GameObject ("startPoint").transform;
		// Each prefab has a body and an engine sound; the race places a copy of the selected one,
		// named like "car2(Clone)".
		game.carsPrefabs = Enumerable.Range (0, 6).Select (i => {
			GameObject car = new GameObject ("car" + i);
			car.AddComponent<Rigidbody> ();
			car.AddComponent<CarAudio> ();
			return car.transform;
		}).ToArray ();
		Wire (game);
		Wire (level.AddComponent<GameTranslate> ());
		Wire (level.AddComponent<GameTranslate1> ());
		// These Canvas components are added directly, not through Reference, so they stay enabled;
		// the controls are shown or hidden through activeSelf.
		foreach (GameObject controls in game.controlsCanvas) {
			controls.AddComponent<Canvas> ();
		}
		// Wire leaves images enabled, so the record marks are hidden until a record is set.
		game.finRecord.enabled = false;
		game.failRecord.enabled = false;
		new GameObject ("ParticleBurnoutSmoke").AddComponent<ParticleSystem> ();
		RoadGenerator road = new GameObject ("RoadGenerator").AddComponent<RoadGenerator> ();
		// 50 markers, 20 apart, each shifted at most 4 sideways, starting from the game's own
		// startPoint transform.
		road.markerPrefab = new GameObject ("marker").transform;
		road.startPoint = game.startPoint;
		road.markersCount = 50;
		road.markerStep = 20;
		road.maxShift = 4;
		new GameObject ("AdScript").AddComponent<AdScript> ();
	}

	// sets each UI, canvas, sound and GameObject field of the script to the scene object named as the
	// field, made on first use; canvases start hidden
	static void Wire (MonoBehaviour script) {
		foreach (FieldInfo field in script.GetType ().GetFields ()) {
			Type type = field.FieldType.IsArray ? field.FieldType.GetElementType () : field.FieldType;
			// Only fields of type GameObject, Canvas, AudioSource or UnityEngine.UI, or arrays of
			// these, are wired. Costs, colours and Transforms keep what the builder set.
			if (type != typeof (GameObject) && type != typeof (Canvas) && type != typeof (AudioSource) && type.Namespace != "UnityEngine.UI") {
				continue;
			}
			if (!field.FieldType.IsArray) {
				field.SetValue (script, Reference (type, field.Name));
				continue;
			}
			// An array that is already set is kept. A null one gets the length of the first
			// lengths key its name contains: "carUnlockText" contains "car", giving 6, and
			// "selectedColorImage" contains "olor", giving 10. A name with no key makes First
			// throw. Elements are named like "carUnlockText[2]".
			Array array = (Array)field.GetValue (script) ?? Array.CreateInstance (type, lengths.First (l => field.Name.Contains (l.Key)).Value);
			for (int i = 0; i < array.Length; i++) {
				array.SetValue (Reference (type, field.Name + "[" + i + "]"), i);
			}
			field.SetValue (script, array);
		}
	}

	static object Reference (Type type, string name) {
		// An active object of that name is reused, so same-named fields in two scripts share one
		// object, and objects the builder made first are picked up.
		GameObject gameObject = GameObject.Find (name) ?? new GameObject (name);
		if (type == typeof (GameObject)) {
			return gameObject;
		}
		Component component = gameObject.GetComponent (type);
		// An existing component comes back unchanged; a new one is enabled unless it is a Canvas.
		if (!component) {
			component = gameObject.AddComponent (type);
			((Behaviour)component).enabled = type != typeof (Canvas);
		}
		return component;
	}
}
