// The scenes, built as Unity's scene files would: objects, the game's own components and their
// serialized fields. Prefabs are inactive objects; art is blank (clips are names only).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every scene builder below runs only through Engine's scene loading, which holds back every Awake
/// and OnEnable until the whole scene exists, so one component's fields can point at any other
/// object of the same scene.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These are the scene names of the two roads, and their order is used twice. Register builds
	/// the first road without a tunnel and the second with one. Locations prices them 0 and 2000 by
	/// index and unlocks only the first.
	/// </summary>
	public static readonly string[] locations = { "Highway", "Mountain" };

	/// <summary>What a toggle or slider calls when the user changes it (its On Value Changed).</summary>
	public static Dictionary<Behaviour, Action> onValueChanged = new Dictionary<Behaviour, Action>();

	/// <summary>Objects that stand for a panel or dialog: the screen lists them while shown.</summary>
	public static HashSet<GameObject> panels = new HashSet<GameObject>();

	static bool registered;

	/// <summary>
	/// Session.Start calls this on every start and relaunch. The flag keeps each scene in Engine's
	/// list only once, so the build indexes stay Title 0, Garage 1, Locations 2, then the two
	/// roads, and LoadScene(0) opens Title.
	/// </summary>
	public static void Register()
	{
		if(registered)
		{
			return;
		}
		registered = true;
		Engine.RegisterScene("Title", Title);
		Engine.RegisterScene("Garage", Garage);
		Engine.RegisterScene("Locations", Locations);
		Engine.RegisterScene(locations[0], () => Game(false));
		Engine.RegisterScene(locations[1], () => Game(true));
	}

	static void Title()
	{
		Add<AdsInit>("AdsInit");
		Sound<MusicSoundManager>("MusicSoundManager");
		SoundManager sound = Sound<SoundManager>("SoundManager");
		sound.clipButton = Clip("button");
		sound.clipCrash = Clip("crash");
		sound.clipKickBall = Clip("kick ball");
		sound.clipFireBall = Clip("fire ball");
		sound.clipExplosion = Clip("explosion");
		Add<AnalyticsIntegration>("AnalyticsIntegration");
		Add<Assets.Scripts.GameServices>("GameServices");
		Add<NumPlaysData>("NumPlaysData");

		GameObject titleCar = new GameObject("TitleCar");
		titleCar.AddComponent<Rigidbody>();
		titleCar.AddComponent<PlayerTitle>();
		GameObject camera = Camera("Main Camera", "MainCamera");
		camera.AddComponent<SmoothFollowTitle>().target = titleCar.transform;

		Add<AdsTitle>("AdsTitle");
		Settings settings = Add<Settings>("Settings");
		// Nest relies on Add having made these seven children from the unset Settings fields of
		// the same names. It moves them under the settingsCanvas panel, so they show and hide with
		// it.
		Nest(settings, "settingsCanvas", "toogleSound", "sliderSound", "toogleMusic", "sliderMusic", "labelControl", "txtGoogleSignIn", "btnSignIn");
		// These entries are keyed by the widgets that Add just created. Session's set action
		// therefore changes a widget's value first and then reaches the matching Settings method.
		onValueChanged[settings.toogleSound] = () => settings.SetSoundStatus();
		onValueChanged[settings.sliderSound] = () => settings.SetSoundVolume();
		onValueChanged[settings.toogleMusic] = () => settings.SetMusicStatus();
		onValueChanged[settings.sliderMusic] = () => settings.SetMusicVolume();
		Add<NavigationManager>("NavigationManager", n => { n.isTitleScene = true; n.sceneToGoNext = "Garage"; });
		Add<TakeScreenshot>("TakeScreenshot");
	}

	static void Garage()
	{
		// CarShop and BuyCashDialog both point at this one label, so whichever of them writes the
		// cash, the screen shows a single figure.
		Text cash = CashLabel();
		GameObject[] playerCars = PlayerCars();
		int[] prices = { 0, 1500, 4000 };
		var carList = new List<CarToBuy>();
		for(int i = 0; i < playerCars.Length; i++)
		{
			// The setup lambda runs inside Add before i moves on, so it sees this pass's value of
			// the shared loop variable. Prices follow PlayerCars' order: i = 1 gives ShopCoupe at
			// 1500, locked.
			carList.Add(Add<CarToBuy>("Shop" + playerCars[i].name, c => { c.objCar = playerCars[i]; c.price = prices[i]; c.unlocked = i == 0; }));
		}
		// textPrice goes under objLock, so the price hides whenever the lock panel does. Add made
		// both of them from unset CarShop fields.
		Nest(Add<CarShop>("CarShop", s => { s.carList = carList; s.textCurrentCash = cash; }), "objLock", "textPrice");
		CashDialog(cash);
		Add<NavigationManager>("NavigationManager", n => { n.sceneToGoBack = "Title"; n.sceneToGoNext = "Locations"; });
	}

	static void Locations()
	{
		Text cash = CashLabel();
		int[] prices = { 0, 2000 };
		for(int i = 0; i < locations.Length; i++)
		{
			// Each entry is named after its scene and points at it, is priced by its index and
			// writes the shared cash label. Its textPrice is nested under objLock, as in Garage.
			Nest(Add<LocationToBuy>(locations[i], l => { l.sceneName = locations[i]; l.scenePrice = prices[i]; l.sceneUnlocked = i == 0; l.textCurrentCash = cash; }), "objLock", "textPrice");
		}
		CashDialog(cash);
		Add<NavigationManager>("NavigationManager", n => n.sceneToGoBack = "Garage");
	}

	static void Game(bool tunnel)
	{
		UIManager ui = Add<UIManager>("UIManager");
		Nest(ui, "objDataPanel", "textScore", "textSpeed", "textDistance");
		Nest(ui, "objHighSpeed", "textHighSpeed");
		Nest(ui, "objCloseCallCombo", "textCloseCallCombo");
		Nest(ui, "objGameOver", "textTotalScore", "textTotalDistance", "textTotalCloseCalls", "textTotalHighSpeed", "textTotalExplosions",
		     "textTotalCash", "textCashDistance", "textCashCloseCalls", "textCashHighSpeed", "textCashExplosions", "textCurrentCash");
		// rateUsDialog starts hidden because its name holds "Dialog", so its text hides with it.
		// The other four panels start shown.
		Nest(ui, "rateUsDialog", "textRateUs");

		GameObject[] playerCars = PlayerCars();
		string[] obstacleNames = { "Sedan", "Truck", "Van" };
		var obstacleCars = new GameObject[obstacleNames.Length];
		for(int i = 0; i < obstacleCars.Length; i++)
		{
			obstacleCars[i] = Prefab(obstacleNames[i], "Car");
			obstacleCars[i].AddComponent<Rigidbody>();
			obstacleCars[i].AddComponent<Animation>();
			// commonLevel runs from 3 down to 1 (Sedan 3, Truck 2, Van 1), and GameController
			// makes that many pooled copies of each, six cars in all.
			obstacleCars[i].AddComponent<ObstacleCar>().commonLevel = obstacleCars.Length - i;
			// This first box is the solid body. Session's enter action still hands over the rear
			// trigger, because it sorts trigger colliders first.
			obstacleCars[i].AddComponent<BoxCollider>();
			// The rear trigger: a car behind that enters it slows to this car's speed.
			BoxCollider rear = obstacleCars[i].AddComponent<BoxCollider>();
			rear.center = new Vector3(0f, 0f, -3f);
			rear.isTrigger = true;
		}
		Add<GameController>("GameController", g => { g.playerCars = playerCars; g.obstacleCars = obstacleCars; });

		var roadPrefabs = new GameObject[3];
		for(int i = 0; i < roadPrefabs.Length; i++)
		{
			roadPrefabs[i] = Prefab("Road" + i, "Untagged");
			roadPrefabs[i].AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 200f);
		}
		// Only the second road gets a trigger tagged Tunnel, placed on Road2, and copies of Road2
		// carry it along as a child. CarControl's OnTriggerEnter and OnTriggerExit react to that
		// tag.
		if(tunnel)
		{
			GameObject tunnelTrigger = Child("Tunnel", roadPrefabs[2].transform);
			tunnelTrigger.tag = "Tunnel";
			tunnelTrigger.AddComponent<BoxCollider>().isTrigger = true;
		}
		Add<RoadGenerator>("RoadGenerator", r => r.roadPrefabs = roadPrefabs);

		GameObject ballPrefab = Prefab("Ball", "Ball");
		ballPrefab.AddComponent<Collider>();
		Ball ball = ballPrefab.AddComponent<Ball>();
		ball.fireEffect = Child("fireEffect", ballPrefab.transform);
		ball.fireEffect.SetActive(false);
		// fireEffect is a child, so Instantiate points each copied ball at the copy's own effect.
		// The explosion is a separate inactive prefab, not a child, so every copy keeps pointing
		// at that one object.
		ball.explosionEffect = Prefab("Explosion", "Untagged");
		Add<BallGenerator>("BallGenerator", b => b.ballPrefab = ballPrefab);
		Add<ScoreManager>("ScoreManager");

		GameObject mainCamera = Camera("Main Camera", "MainCamera");
		mainCamera.transform.position = new Vector3(0f, 6f, -5f);
		mainCamera.transform.eulerAngles = new Vector3(36f, 0f, 0f);
		// The camera starts 6 up and 5 back, tilted 36 degrees down. GameController.Start later
		// gives FollowTarget the player car as its target.
		mainCamera.AddComponent<FollowTarget>().offset = new Vector3(0f, 0f, -5f);
		Camera("RearMirrorCamera", "RearMirrorCamera").AddComponent<InvertCamera>();
		GameObject canvas = new GameObject("RearMirrorCanvas");
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<SecondCameraCanvas>();
		new GameObject("ObjectDestructor").AddComponent<ObjectDestructor>().gameObject.AddComponent<BoxCollider>().isTrigger = true;
		Add<NavigationManager>("NavigationManager", n => n.sceneToGoBack = "Title");
		Add<TakeScreenshot>("TakeScreenshot");
	}

	static GameObject[] PlayerCars()
	{
		// These names are the ones GameController compares with the saved selection and Garage
		// prefixes with "Shop". The top speeds of 130, 160 and 190 km/h cap forward speed at about
		// 36.1, 44.4 and 52.8 m/s.
		return new[] { PlayerCar("Hatchback", 130f, 4f, 0.3f), PlayerCar("Coupe", 160f, 5f, 0.4f), PlayerCar("Roadster", 190f, 6f, 0.5f) };
	}

	static GameObject PlayerCar(string name, float maxSpeed, float xSpeed, float brakeStep)
	{
		// The Player tag lets Session.Screen list the car and read its engine pitch from this
		// AudioSource. GameController activates a copy of the chosen prefab.
		GameObject car = Prefab(name, "Player");
		car.AddComponent<Rigidbody>();
		car.AddComponent<AudioSource>();
		car.AddComponent<PlayerSoundManager>();
		CarControl control = car.AddComponent<CarControl>();
		control.maxSpeed = maxSpeed;
		control.xSpeed = xSpeed;
		control.brakeStep = brakeStep;
		car.AddComponent<BoxCollider>();
		GameObject closeCall = Child("CloseCall", car.transform);
		closeCall.AddComponent<CloseCall>();
		closeCall.AddComponent<BoxCollider>().isTrigger = true;
		return car;
	}

	static void CashDialog(Text cash)
	{
		// Add made objDialog hidden because its name holds "Dialog". Nesting the texts and the
		// video button under it hides them together.
		Nest(Add<BuyCashDialog>("BuyCashDialog", d => d.textCurrentCash = cash), "objDialog", "textCashNeeded", "textCashReward", "btnWatchVideo");
	}

	/// <summary>The screen's one cash figure, which every cash component of the scene points at.</summary>
	static Text CashLabel()
	{
		return new GameObject("textCurrentCash").AddComponent<Text>();
	}

	static T Sound<T>(string name) where T : Component, new()
	{
		GameObject gameObject = new GameObject(name);
		gameObject.AddComponent<AudioSource>();
		return gameObject.AddComponent<T>();
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	static GameObject Camera(string name, string tag)
	{
		GameObject camera = new GameObject(name) { tag = tag };
		camera.AddComponent<UnityEngine.Camera>();
		return camera;
	}

	static GameObject Prefab(string name, string tag)
	{
		GameObject prefab = new GameObject(name) { tag = tag };
		// The prefab is inactive, so it never wakes. Instantiate copies activeSelf, so each copy
		// also stays asleep until it is activated.
		prefab.SetActive(false);
		return prefab;
	}

	static GameObject Child(string name, Transform parent)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		return child;
	}

	/// <summary>The component on an object of its own, its fields set, then every unset widget or
	/// panel field given a child object named after the field. Dialogs and loading panels start hidden.</summary>
	static T Add<T>(string name, Action<T> setup = null) where T : Component, new()
	{
		T component = new GameObject(name).AddComponent<T>();
		if(setup != null)
		{
			// Add is only reached while a scene is being built, and Engine holds back Awake until
			// then, so these fields are set before any Awake reads them.
			setup(component);
		}
		foreach(FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Only fields whose type is exactly one of these count as widgets. Any other type,
			// apart from GameObject, is skipped.
			bool widget = Array.IndexOf(new[] { typeof(Text), typeof(Button), typeof(Slider), typeof(Toggle), typeof(RectTransform) }, field.FieldType) >= 0;
			// A field already filled by the component or by setup keeps its value. The null test
			// is object's, because GetValue returns object.
			if(field.GetValue(component) != null || (!widget && field.FieldType != typeof(GameObject)))
			{
				continue;
			}
			GameObject child = Child(field.Name, component.transform);
			if(widget)
			{
				// This calls GameObject.AddComponent with the field's type. For a RectTransform
				// field that swaps the child's Transform for the new one.
				field.SetValue(component, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(field.FieldType).Invoke(child, null));
			}
			else
			{
				field.SetValue(component, child);
				panels.Add(child);
				// For example, rateUsDialog and objDialog start hidden, while objGameOver and
				// objLock start shown.
				child.SetActive(!field.Name.Contains("Dialog") && !field.Name.StartsWith("loading"));
			}
		}
		return component;
	}

	/// <summary>Moves the named children of the component's object under its child panel.</summary>
	static T Nest<T>(T component, string panel, params string[] children) where T : Component
	{
		Transform parent = component.transform.Find(panel);
		foreach(string child in children)
		{
			// Transform.Find looks only at direct children. A missing child throws, and a missing
			// panel turns the children into root objects.
			component.transform.Find(child).parent = parent;
		}
		return component;
	}
}
