// The scenes, built in code as the editor's scene files would hold them: only the placeholder
// objects that the scripts look up by name or hold in their public fields (blank meshes, sprites and
// silent clips), with the Inspector values that the scripts need.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
	// The tracks that the garage's track list names, in its order; each is a scene of its own.
	public static readonly string[] Tracks = { "city_drift", "city_event", "drag_strip" };
	/// <summary>
	/// Prices by the same index as Tracks: both city tracks cost 0 and the drag strip 2000. The
	/// garage receives this very array at menu.tracks_price, so the two lists must stay the same
	/// length and order.
	/// </summary>
	public static readonly int[] TrackPrices = { 0, 0, 2000 };

	/// <summary>
	/// Read by ScoreManager each time a scene's builder runs, so Register must set it before any
	/// scene is loaded.
	/// </summary>
	public static string ScoreServerUrl;

	/// <summary>
	/// Scenes are registered as builder methods, so nothing is built here; each builder runs when
	/// its scene is loaded by name.
	/// </summary>
	public static void Register(string scoreServerUrl)
	{
		ScoreServerUrl = scoreServerUrl;
		// "menu" is the garage scene, which is the scene the game opens first.
		Engine.RegisterScene("menu", Garage);
		RegisterTracks();
	}

	// ---------------------------------------------------------------- shared pieces

	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		// Builders pass active false when a script's fields must be filled before it wakes; in
		// Unity a component on an inactive object does not run Awake until the object is
		// activated, as with the DriftScore and Dash panels later.
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// Passing false keeps the new object's local position at zero under its parent, so
			// Place later sets its offset from the parent and not from the world.
			go.transform.SetParent(parent, false);
		}
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Each component gets an object of its own under the given name, which is the name that
	/// GameObject.Find and the typed set command look up.
	/// </summary>
	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// A label left empty is skipped by the show command, which prints only texts that are not
	/// empty.
	/// </summary>
	public static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	/// <summary>
	/// The listener is what the set command ends up calling when it moves the slider, for example
	/// the volume slider calls menu.SetVolume with a value in 0 to 1.
	/// </summary>
	public static Slider Slider(string name, Transform parent, float min, float max, UnityEngine.Events.UnityAction<float> changed)
	{
		Slider s = Add<Slider>(name, parent);
		s.minValue = min;
		s.maxValue = max;
		s.onValueChanged.AddListener(changed);
		return s;
	}

	/// <summary>
	/// The clip takes the object's name, and its length defaults to 1 s.
	/// </summary>
	public static AudioSource Sound(string name, Transform parent, float length = 1f)
	{
		AudioSource s = Add<AudioSource>(name, parent);
		s.clip = Clip(name, length);
		return s;
	}

	/// <summary>
	/// The clip carries only a name and a length in seconds, e.g. the garage songs are 150, 180 and
	/// 200 s long.
	/// </summary>
	public static AudioClip Clip(string name, float length)
	{
		AudioClip c = new AudioClip();
		c.name = name;
		c.length = length;
		return c;
	}

	public static Sprite Icon(string name)
	{
		Sprite s = new Sprite();
		s.name = name;
		return s;
	}

	/// <summary>
	/// Returns the same transform, so a call can wrap Obj(...).transform and the result can be
	/// assigned in one line.
	/// </summary>
	public static Transform Place(Transform t, float x, float y, float z)
	{
		t.localPosition = new Vector3(x, y, z);
		return t;
	}

	// The score server's PHP_Manager, as every scene holds it.
	public static PHP_Manager ScoreManager()
	{
		// The manager has no parent, and it takes its root URL from ScoreServerUrl and its
		// endpoint paths from the ScoreServer constants.
		PHP_Manager php = Add<PHP_Manager>("PHP_Manager", null);
		php.appkey = "";
		php.root_url = ScoreServerUrl;
		php.save_php_url = ScoreServer.ScoreServer.SavePhpUrl;
		php.get_top_php_url = ScoreServer.ScoreServer.GetTopPhpUrl;
		php.save_stats_url = ScoreServer.ScoreServer.SaveStatsUrl;
		php.get_stats_url = ScoreServer.ScoreServer.GetStatsUrl;
		// The three top-score arrays start with zero entries.
		php.top_scores_value = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[0];
		php.top_scores_name = new CodeStage.AntiCheat.ObscuredTypes.ObscuredString[0];
		php.top_hashes = new CodeStage.AntiCheat.ObscuredTypes.ObscuredString[0];
		return php;
	}

	public static Camera MainCamera()
	{
		GameObject cam = Obj("Main Camera");
		// The MainCamera tag is what lets Camera.main find this camera, and CamManager moves the
		// camera through Camera.main.
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		return camera;
	}

	// Five text rows, each with a medal, for the best five drifts.
	public static Transform Top5(Transform parent)
	{
		// Builds five rows, top1 to top5, and each row has an inactive child named medal.
		Transform top5 = Obj("top5", parent).transform;
		for (int i = 0; i < 5; i++)
		{
			// Label returns the row's text, and the medal is created inactive under that text's
			// transform.
			Obj("medal", Label("top" + (i + 1), top5).transform, false);
		}
		return top5;
	}

	// ---------------------------------------------------------------- the cars

	// The garage's cars in its order: the first is owned from the start, the last is bought with gold only.
	public static GameObject[] Cars()
	{
		// Each call builds fresh car prefabs. DragStrip indexes this array with the saved Car
		// setting, so that setting counts in this order: 0 Coupe, 1 Roadster, 2 GT.
		return new[]
		{
			Car("Coupe", 0, 0, false, new[] { 180, 240, 320 }),
			Car("Roadster", 800, 60, false, new[] { 210, 280, 360 }),
			Car("GT", 0, 300, true, new[] { 300, 380, 480 }),
		};
	}

	/// <summary>
	/// Builds one inactive, tagged car with every child object and public field the Car script
	/// reads, then returns it as a prefab.
	/// </summary>
	static GameObject Car(string name, int price, int gold, bool goldOnly, int[] powers)
	{
		GameObject root = Obj(name, null, false);
		// CamManager finds the car by this tag; the event's bot is retagged so that only the
		// player's car keeps it.
		root.tag = "Player";
		root.AddComponent<Rigidbody>().mass = 1200f;
		root.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1.3f, 4.2f);
		root.AddComponent<PhotonView>();
		Car car = root.AddComponent<Car>();
		Transform t = root.transform;

		car.Price = price;
		car.Price_Gold = gold;
		car.Gold_Only = goldOnly;
		// Six forward ratios, from 3.2 in first gear down to 0.8 in sixth.
		car.gears = new[] { 3.2f, 2.1f, 1.5f, 1.15f, 0.95f, 0.8f };
		car.DriveTrain = 1f;
		car.MaxRPM = 7500;
		car.Visual_Damage = true;
		car.mesh_offset = new Vector3(0f, 0.5f, 0f);
		car.BodyColorMaterial = new Material("Body");
		car.NeonColorMaterial = new Material("Neon");
		car.parts_categories = new[] { "FrontBumpers", "RearBumpers", "SideSkirts", "Wings", "Exhaust" };
		// Engines, EnginePowers, EnginePrices, EngineSounds and EngineCurves share one index.
		// Engine 0 is the one fitted and costs 0; for example, the Roadster's V8 at index 2 gives
		// 360 and costs 4000.
		car.Engines = new[] { "I4 1.6", "I6 2.5 Turbo", "V8 4.0" };
		car.CurrentEngine = car.Engines[0];
		car.EnginePowers = powers;
		car.EnginePrices = new[] { 0, 1500, 4000 };
		car.EngineSounds = new AudioClip[3];
		car.EngineCurves = new AnimationCurve[3];
		for (int i = 0; i < 3; i++)
		{
			car.EngineSounds[i] = Clip(car.Engines[i], 2f);
			// Each curve gives 0.3 at 0, reaches 0.9 at 0.5, 0.6 or 0.7 for engines 0, 1 and 2,
			// reaches 1 at 1.0 and falls to 0.7 at 1.3.
			car.EngineCurves[i] = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(0.5f + i * 0.1f, 0.9f), new Keyframe(1f, 1f), new Keyframe(1.3f, 0.7f));
		}
		// HP starts on curve 0, matching CurrentEngine.
		car.HP = car.EngineCurves[0];
		car.liveries = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };

		string[] wheels = { "FL", "FR", "RL", "RR" };
		for (int i = 0; i < 4; i++)
		{
			// i % 2 picks the side, x = 0.8 for FL and RL and -0.8 for FR and RR, and i < 2 puts
			// FL and FR at the front, z = 1.3.
			Transform w = Place(Obj(wheels[i], t).transform, i % 2 == 0 ? 0.8f : -0.8f, 0.35f, i < 2 ? 1.3f : -1.3f);
			Add<WheelCollider>("Collider", w).radius = 0.33f;
			// Each wheel has a collider child and a nested Wheel/WHEEL branch holding the brake
			// disk, rim and front1 objects.
			Transform wheel = Obj("WHEEL", Obj("Wheel", w).transform).transform;
			Obj("g_Brake_Disk_LF", wheel);
			Obj("Rims", wheel);
			Obj("front1", wheel);
		}

		// CAM sits 1.7 m up and 5.5 m behind the car and serves CamManager's view 0; driver serves
		// view 1.
		car.Cam = Place(Obj("CAM", t).transform, 0f, 1.7f, -5.5f);
		car.driver = Place(Obj("driver", t).transform, -0.4f, 1.1f, -0.2f);
		car.driver_hands = car.driver.gameObject.AddComponent<Animator>();
		car.InteriorWheel = Obj("steering_wheel", car.driver).transform;
		car.RPM_dash = Obj("rpm_needle", t).transform;
		car.Speed_dash = Obj("speed_needle", t).transform;
		car.Engine = Obj("Engine", t).transform;

		Transform model = Obj("Model", t).transform;
		GameObject body = Obj("body", model);
		// The body's first material slot is the shared body colour material, and the second is
		// glass.
		body.AddComponent<MeshRenderer>().materials = new[] { car.BodyColorMaterial, new Material("Glass") };
		car.body_mesh = body.AddComponent<MeshFilter>();
		car.body_mesh.mesh = new Mesh();
		// Five vertices: four corners at a height of 0.5, 1.8 m wide and 4 m long, and one top
		// point at 1.3 in the middle.
		car.body_mesh.mesh.vertices = new[] { new Vector3(0.9f, 0.5f, 2f), new Vector3(-0.9f, 0.5f, 2f), new Vector3(0.9f, 0.5f, -2f), new Vector3(-0.9f, 0.5f, -2f), new Vector3(0f, 1.3f, 0f) };
		Obj("lights", model);

		// The neon, headlights and brakes are created inactive.
		Obj("neon", t, false).AddComponent<MeshRenderer>().material = car.NeonColorMaterial;
		Obj("Roof", t).AddComponent<BoxCollider>();
		Obj("Headlights", t, false);
		Obj("shadow", t);
		car.Brakes = Obj("Brakes", t, false);

		// The four body groups share the body colour material, while Exhaust gets its own Chrome
		// material.
		car.FrontBumpers = Parts("FrontBumpers", t, car.BodyColorMaterial);
		car.RearBumpers = Parts("RearBumpers", t, car.BodyColorMaterial);
		car.SideSkirts = Parts("SideSkirts", t, car.BodyColorMaterial);
		car.Wings = Parts("Wings", t, car.BodyColorMaterial);
		car.Exhaust = Parts("Exhaust", t, new Material("Chrome"));

		Transform sounds = Obj("Sounds", t).transform;
		car.RevEngineSound = Sound("RevEngine", sounds);
		// Only the rev sound is set to loop.
		car.RevEngineSound.loop = true;
		car.TurboSound = Sound("Turbo", sounds);
		car.FullBoostSound = Sound("FullBoost", sounds);
		car.BOVSound = Sound("BOV", sounds);
		car.FullBoostBOVSound = Sound("FullBoostBOV", sounds);
		car.BackfireSound = Sound("Backfire", sounds);
		car.RumbleSound = Sound("Rumble", sounds);
		car.Backfire = Add<ParticleSystem>("Backfire", t);
		// The flash particle system is a child of the backfire effect.
		Add<ParticleSystem>("flash", car.Backfire.transform);

		car.rim_asset = RimAsset(name);
		car.smoke = Engine.Prefab(Obj("smoke", null, false));
		car.smoke.AddComponent<ParticleSystem>();
		car.crash_fx = CrashFx();
		car.player_info = PlayerInfo();

		return Engine.Prefab(root);
	}

	/// <summary>
	/// Each group holds three variants, named after the group with 0 to 2, and only variant 0
	/// starts active.
	/// </summary>
	static Transform Parts(string name, Transform parent, Material material)
	{
		Transform group = Obj(name, parent).transform;
		for (int i = 0; i < 3; i++)
		{
			Obj(name + i, group, i == 0).AddComponent<MeshRenderer>().material = material;
		}
		return group;
	}

	// Four rims, each painted on its one material, and the tyre that the rim list leaves out.
	static GameObject RimAsset(string car)
	{
		// Only rim0 starts active, and each rim gets a new material of its own named after the
		// car. The tyre is a sibling that is not in the meshes array.
		GameObject rims = Obj("Rims", null, false);
		Rim_Asset asset = rims.AddComponent<Rim_Asset>();
		asset.meshes = new MeshRenderer[4];
		for (int i = 0; i < 4; i++)
		{
			asset.meshes[i] = Obj("rim" + i, rims.transform, i == 0).AddComponent<MeshRenderer>();
			asset.meshes[i].material = new Material(car + "Rim");
		}
		Obj("tyre", rims.transform);
		return Engine.Prefab(rims);
	}

	static GameObject CrashFx()
	{
		GameObject fx = Obj("crash_fx", null, false);
		fx.AddComponent<AudioSource>();
		// The crash effect picks from two 1 s crash clips.
		fx.AddComponent<CrashFX>().sounds = new[] { Clip("crash0", 1f), Clip("crash1", 1f) };
		return Engine.Prefab(fx);
	}

	static GameObject PlayerInfo()
	{
		// The name TextMesh is a child of the player_info prefab.
		GameObject info = Obj("player_info", null, false);
		info.AddComponent<player_info>();
		Add<TextMesh>("name", info.transform);
		return Engine.Prefab(info);
	}

	// ---------------------------------------------------------------- the garage

	static readonly string[] PartTargets = { "Main", "Car", "Paint", "Wheel", "FrontBumper", "RearBumper", "SideSkirts", "Wing", "Exhaust", "Vinyls" };

	public static void Garage()
	{
		// Builds the garage: a camera carrying the image effects that GraphicSettings switches,
		// the score manager, and one canvas whose MenuNew holds every panel, slider and sound
		// created below.
		Camera camera = MainCamera();
		GraphicSettings graphics = camera.gameObject.AddComponent<GraphicSettings>();
		graphics.antialiasing = camera.gameObject.AddComponent<Antialiasing>();
		graphics.tone = camera.gameObject.AddComponent<Tonemapping>();
		graphics.overlay = camera.gameObject.AddComponent<ScreenOverlay>();
		graphics.bloom = camera.gameObject.AddComponent<BloomOptimized>();
		graphics.ssao = camera.gameObject.AddComponent<ScreenSpaceAmbientOcclusion>();

		ScoreManager();

		GameObject canvas = Obj("Canvas");
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<CanvasScaler>();
		MenuNew menu = canvas.AddComponent<MenuNew>();
		Transform ui = canvas.transform;

		menu.p_name = "";
		menu.code = "";
		menu.MainMenuMode = true;
		menu.cars = Cars();
		menu.Spawn = Place(Obj("Spawn").transform, 0f, 0f, 0f);
		menu.CAM = Obj("CAM").transform;
		// One camera point per PartTargets entry under CAM, placed at x = 4 - i and z = -6 + 0.5i;
		// for example, Paint (i = 2) sits at (2, 1.5, -5).
		menu.CamTargets = new Transform[PartTargets.Length];
		for (int i = 0; i < PartTargets.Length; i++)
		{
			menu.CamTargets[i] = Place(Obj(PartTargets[i], menu.CAM).transform, 4f - i, 1.5f, -6f + i * 0.5f);
		}
		// The prices follow the PartTargets index: Main, Car and Paint are free, Wheel costs 400
		// or 20 gold, and Vinyls costs 500 or 25 gold.
		menu.part_prices = new[] { 0, 0, 0, 400, 300, 300, 250, 350, 200, 500 };
		menu.part_prices_gold = new[] { 0, 0, 0, 20, 15, 15, 12, 18, 10, 25 };
		menu.highligted_color = new Color(1f, 0.8f, 0f);
		menu.disabled_color = new Color(0.4f, 0.4f, 0.4f);

		// The name field starts hidden, and filling it with the set command calls SetPlayerName.
		menu.player_name = Add<InputField>("player_name", ui);
		menu.player_name.gameObject.SetActive(false);
		menu.player_name.onValueChanged.AddListener(menu.SetPlayerName);
		Label("prompt", menu.player_name.transform, "ENTER YOUR NAME");
		menu.car_name = Label("car_name", ui);
		menu.player_name_text = Label("player_name_text", ui);
		menu.cash_text = Label("cash", ui);
		menu.gold_text = Label("gold", ui);
		menu.top5 = Top5(ui);
		menu.Tint = Add<Image>("Tint", ui);
		menu.finger = Add<RectTransform>("finger", ui);
		menu.finger.gameObject.SetActive(false);

		menu.DayBonusMenu = Obj("DayBonus", ui, false);
		// Four day panels, day1 to day4, each with a button that carries an image, a Button and an
		// empty label.
		for (int i = 0; i < 4; i++)
		{
			GameObject button = Obj("button", Obj("day" + (i + 1), menu.DayBonusMenu.transform).transform);
			button.AddComponent<Image>();
			button.AddComponent<Button>();
			Label("label", button.transform);
		}

		menu.MainMenuGroup = Add<CanvasGroup>("MainMenu", ui);
		Transform main = menu.MainMenuGroup.transform;
		menu.selectionbutton = Add<RectTransform>("selection_button", main);
		menu.Selection_Glow = Add<Image>("selection_glow", main);
		WatchVideoButton watch = Add<WatchVideoButton>("WatchVideoButton", main);
		watch.text = Label("text", watch.transform);

		menu.SelectionModeGroup = Add<CanvasGroup>("Selection", ui);
		menu.Race_Glow = Add<Image>("race_glow", menu.SelectionModeGroup.transform);
		// A tag over each part that SelectPart takes, on a point at the car's place named as the part.
		menu.targets = new Transform[PartTargets.Length - 1];
		// The loop starts at 1 to skip Main, so both arrays hold 9 entries and targets[0] is the
		// Car point with tag1.
		menu.screen_points = new RectTransform[PartTargets.Length - 1];
		for (int i = 1; i < PartTargets.Length; i++)
		{
			menu.targets[i - 1] = Obj(PartTargets[i], menu.Spawn).transform;
			menu.screen_points[i - 1] = Add<RectTransform>("tag" + i, menu.SelectionModeGroup.transform);
			Label("tag", menu.screen_points[i - 1]);
		}

		menu.TuningGroup = Add<CanvasGroup>("Tuning", ui);
		Transform tuning = menu.TuningGroup.transform;
		menu.price_text = Label("price", tuning);
		menu.price_gold_text = Label("price_gold", Obj("gold_button", tuning).transform);
		menu.paint_menu = Obj("paint_menu", tuning, false);
		Transform recent = Obj("RecentColors", menu.paint_menu.transform).transform;
		for (int i = 0; i < 3; i++)
		{
			Add<Image>("recent" + i, recent);
		}

		menu.SettingsGroup = Add<CanvasGroup>("Settings", ui);
		Transform settings = menu.SettingsGroup.transform;
		// Volume and music run from 0 to 1, and sensitivity from 0 to 3.
		menu.volume_slider = Slider("volume", settings, 0f, 1f, menu.SetVolume);
		menu.music_slider = Slider("music", settings, 0f, 1f, menu.SetMusicVolume);
		menu.sens_slider = Slider("sensitivity", settings, 0f, 3f, menu.SetSensitivity);

		menu.TracksMenu = Obj("Tracks", ui, false);
		// One icon per track, in the Tracks order and named like it.
		menu.tracks_icon = new Sprite[Tracks.Length];
		for (int i = 0; i < Tracks.Length; i++)
		{
			menu.tracks_icon[i] = Icon(Tracks[i]);
		}
		menu.tracks_price = TrackPrices;
		menu.current_track_icon = Add<Image>("track_icon", menu.TracksMenu.transform);
		menu.track_price = Label("track_price", menu.TracksMenu.transform);
		menu.go_track_text = Label("go_track", menu.TracksMenu.transform);

		menu.EngineMenu = Obj("Engines", ui, false);
		// The icons follow the order of each car's Engines list.
		menu.engines_icon = new[] { Icon("I4"), Icon("I6"), Icon("V8") };
		menu.engine_icon = Add<Image>("engine_icon", menu.EngineMenu.transform);
		menu.engine_price = Label("engine_price", menu.EngineMenu.transform);
		menu.engine_name_text = Label("engine_name", menu.EngineMenu.transform);
		menu.engine_power = Label("engine_power", menu.EngineMenu.transform);

		menu.SuspensionMenu = Obj("Suspension", ui, false);
		// Camber runs from 0 to 15, and drop and radius run from -0.1 to 0.1.
		menu.camber_slider = Slider("camber", menu.SuspensionMenu.transform, 0f, 15f, menu.SetCamber);
		menu.drop_slider = Slider("drop", menu.SuspensionMenu.transform, -0.1f, 0.1f, menu.SetDrop);
		menu.radius_slider = Slider("radius", menu.SuspensionMenu.transform, -0.1f, 0.1f, menu.SetRadius);

		menu.TuneMenu = Obj("Tune", ui, false);
		// Boost runs from 0 to 2, fuel from 11 to 16 and the rev limit from 6000 to 9000, and each
		// slider gets a text child.
		menu.boost_slider = Slider("boost", menu.TuneMenu.transform, 0f, 2f, menu.SetBoost);
		menu.fuel_slider = Slider("fuel", menu.TuneMenu.transform, 11f, 16f, menu.SetFuelRatio);
		menu.rev_slider = Slider("rev_limit", menu.TuneMenu.transform, 6000f, 9000f, menu.SetRevLimit);
		foreach (Slider s in new[] { menu.boost_slider, menu.fuel_slider, menu.rev_slider })
		{
			Label("text", s.transform);
		}
		menu.Graph = Obj("Graph", menu.TuneMenu.transform).transform;
		// The graph gets five marks per scale, named rpm0 to rpm4 and power0 to power4, plus
		// labels for maximum power and torque and one point image each for the power and torque
		// lines.
		foreach (string scale in new[] { "rpm", "power" })
		{
			Transform marks = Obj(scale, menu.Graph).transform;
			for (int i = 0; i < 5; i++)
			{
				Label(scale + i, marks);
			}
		}
		Label("Max_Power", menu.Graph);
		Label("Max_Torque", menu.Graph);
		Add<Image>("point", Obj("power_points", menu.Graph).transform);
		Add<Image>("point", Obj("torque_points", menu.Graph).transform);

		menu.Console = Obj("Console", ui, false);
		// Filling console_code calls Console_SetCode.
		Add<InputField>("console_code", menu.Console.transform).onValueChanged.AddListener(menu.Console_SetCode);

		menu.IAP_Gold_Menu = Obj("IAP_Gold", ui, false);
		// The IAP object has no parent and points back to the menu.
		IAP iap = Add<IAP>("IAP", null);
		iap.MenuManager = menu;

		menu.Click_Simple = Sound("Click_Simple", ui);
		menu.Click_Buy = Sound("Click_Buy", ui);
		menu.Click_Error = Sound("Click_Error", ui);

		// The music prefab is tagged Music and carries random_song with three songs.
		menu.music = Engine.Prefab(Obj("music", null, false));
		menu.music.tag = "Music";
		menu.music.AddComponent<AudioSource>();
		menu.music.AddComponent<random_song>().songs = new[] { Clip("song0", 150f), Clip("song1", 180f), Clip("song2", 200f) };
	}
}
