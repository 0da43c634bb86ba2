// The track scenes that the garage's track list names: a free drift track, an event track where the
// player drifts beside a replay bot, and a drag strip. Built in code as their scene files would hold them.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Each lambda defers the build until its scene loads; index 0 is free drift, 1 the event and 2
	/// the drag strip.
	/// </summary>
	static void RegisterTracks()
	{
		Engine.RegisterScene(Tracks[0], () => DriftTrack(false));
		Engine.RegisterScene(Tracks[1], () => DriftTrack(true));
		Engine.RegisterScene(Tracks[2], DragStrip);
	}

	// The player's car comes last, once everything it looks up at Awake is in the scene.
	static void DriftTrack(bool eventMode)
	{
		Camera camera = MainCamera();
		// TouchControl later gets this CamManager to switch views.
		CamManager cams = camera.gameObject.AddComponent<CamManager>();
		ScoreManager();
		Obj("notification_fx").AddComponent<AudioSource>();
		// A 20 m by 3 m by 1 m metal wall, centred 1.5 m up so it stands from the ground, 200 m
		// ahead of the spawn.
		GameObject wall = Obj("wall");
		wall.tag = "Metallic";
		wall.AddComponent<BoxCollider>().size = new Vector3(20f, 3f, 1f);
		Place(wall.transform, 0f, 1.5f, 200f);

		Recorded_Drift recorded = Obj("Recorded_Drift").AddComponent<Recorded_Drift>();
		// Free mode gets empty, zero-length histories; in event mode, Bot replaces them with 240
		// frames.
		Allocate(recorded, 0);

		Transform ui = Obj("Canvas").AddComponent<Canvas>().transform;

		// Created inactive, filled, then activated at the end. Names, prizes and icons share one
		// index, so Drift King pays 1000.
		achievements achievement = Obj("achievement", ui, false).AddComponent<achievements>();
		achievement.gameObject.AddComponent<CanvasGroup>();
		achievement.names = new[] { "First Drift", "Drift King", "Speed Demon" };
		achievement.prizes = new[] { 100, 1000, 500 };
		achievement.icons = new[] { Icon("first_drift"), Icon("drift_king"), Icon("speed_demon") };
		achievement.ico = Add<Image>("icon", achievement.transform);
		achievement.name_text = Label("achievement_name", achievement.transform);
		achievement.prize_text = Label("achievement_prize", achievement.transform);
		achievement.gameObject.SetActive(true);

		// DriftScore gets the achievement panel and its own five-row top list before it is
		// activated.
		DriftScore score = Obj("DriftScore", ui, false).AddComponent<DriftScore>();
		Transform scoring = Obj("scoring", score.transform).transform;
		score.scoring = scoring.gameObject.AddComponent<CanvasGroup>();
		score.Achievement = achievement;
		score.top5 = Top5(score.transform);
		score.now_score_text = Label("score", scoring);
		score.combo_text = Label("combo", scoring);
		score.bonus_text = Label("bonus", scoring);
		score.angle_text = Label("angle", scoring);
		score.circle0 = Add<RectTransform>("circle0", scoring);
		score.circle1 = Add<RectTransform>("circle1", scoring);
		score.car_angle = Add<RectTransform>("car_angle", scoring);
		score.cash_text = Label("cash_earned", score.transform);
		score.gameObject.SetActive(true);

		Dash dash = Obj("Dash", ui, false).AddComponent<Dash>();
		dash.speed = Label("speed", dash.transform);
		dash.power = Label("power", dash.transform);
		dash.gear = Label("gear", dash.transform);
		dash.totaltime_text = Label("time", dash.transform);
		dash.power_band = Add<RectTransform>("power_band", dash.transform);
		dash.rpm_arrow = Add<RectTransform>("rpm_arrow", dash.transform);
		dash.boost_bar = Add<RectTransform>("boost_bar", dash.transform);
		dash.Started = true;
		dash.gameObject.SetActive(true);

		// The pause menu and the start timer panel start hidden, and the tilt and arrow controls
		// start visible.
		TouchControl touch = Obj("TouchControl", ui, false).AddComponent<TouchControl>();
		touch.cam_manager = cams;
		touch.PauseMenu = Obj("PauseMenu", ui, false);
		Label("paused", touch.PauseMenu.transform, "PAUSED");
		touch.Tilt_Controls = Obj("Tilt_Controls", ui);
		touch.Arrows_Controls = Obj("Arrows_Controls", ui);
		touch.gearbox1 = Obj("gearbox_up", ui);
		touch.gearbox2 = Obj("gearbox_down", ui);
		touch.StartTimer = Label("start_timer", Obj("start_timer_panel", ui, false).transform);
		touch.gameObject.SetActive(true);

		WatchVideo watch = Obj("WatchVideo", ui, false).AddComponent<WatchVideo>();
		// The video panel's ads manager is the Ads component, whose ShowAd calls
		// Advertisement.Show.
		watch.ads_manager = Obj("Ads").AddComponent<Ads>();
		watch.Bank = Label("bank", ui);
		watch.text = Label("text", watch.transform);
		watch.gameObject.SetActive(true);

		Obj("Share", ui).AddComponent<Share_Screenshot>().canvas = ui.GetComponent<Canvas>();

		checkpoint_game1 checkpoint = Obj("checkpoint").AddComponent<checkpoint_game1>();
		// The first checkpoint is a 4 m trigger cube 30 m ahead that rewards 150.
		Place(checkpoint.transform, 0f, 1f, 30f);
		Trigger(checkpoint.gameObject, 4f);
		checkpoint.reward = 150;
		// The next checkpoints lie on the street through the spawn, within 25 m of it.
		checkpoint.radiusX = 0;
		checkpoint.radiusY = 25;
		checkpoint.UI_Timer = Label("checkpoint_timer", ui);
		checkpoint.UI_Reward = Label("checkpoint_reward", ui);

		// One cash item waits 6 m behind the spawn, and a second, inactive copy becomes the prefab
		// that CityItems spawns.
		GameObject cash = CashItem(Obj("cash_item", null, false));
		Place(cash.transform, 0f, 1f, -6f);
		cash.SetActive(true);
		CityItems city = Obj("CityItems", null, false).AddComponent<CityItems>();
		city.items = new[] { Engine.Prefab(CashItem(Obj("cash_item", null, false))) };
		for (int i = 0; i < 10; i++)
		{
			Place(Obj("point" + i, city.transform).transform, -40f + i * 9f, 1f, -30f);
		}
		city.gameObject.SetActive(true);

		Material arrows = new Material("arrows");
		Obj("map_arrows").AddComponent<Map_Animations>().arrows_1 = arrows;
		Frame_Anim screen = Obj("billboard", null, false).AddComponent<Frame_Anim>();
		screen.mat = new Material("billboard");
		// The billboard cycles three frames with a 0.1 s delay.
		screen.frames = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		screen.delay = 0.1f;
		screen.gameObject.SetActive(true);
		Place(Obj("sign").AddComponent<look_at_cam>().transform, -10f, 3f, 20f);

		// Spawn stays inactive until every other object exists, and each car prefab is registered
		// with Photon under its own name.
		Spawn spawn = Obj("Spawn", null, false).AddComponent<Spawn>();
		spawn.Cars = Cars();
		foreach (GameObject car in spawn.Cars)
		{
			PhotonNetwork.RegisterPrefab(car.name, car);
		}
		spawn.event_mode = eventMode;
		spawn.Night = eventMode;
		// The event is a snowy night.
		spawn.Snow = eventMode ? 0.5f : 0f;
		if (eventMode)
		{
			// The bot drives spawn.Cars[1], the Roadster.
			Bot(recorded, score, spawn.Cars[1]);
		}
		spawn.gameObject.SetActive(true);
	}

	// The event's replay bot drives a recorded loop that sets off beside the spawn, sliding to the left.
	static void Bot(Recorded_Drift recorded, DriftScore score, GameObject prefab)
	{
		// With a = 2πi/240, the path is an ellipse left of the spawn: frame 0 is at (-3.5, 7),
		// frame 60 at (-13.5, 45), frame 120 at (-23.5, 7) and frame 180 at (-13.5, -31). Each
		// frame faces along the path, turned 20° more to the left, with full throttle and steering
		// at -0.5.
		int frames = 240;
		Allocate(recorded, frames);
		for (int i = 0; i < frames; i++)
		{
			float a = i * 2f * Mathf.PI / frames;
			recorded.position_history[i] = new Vector3(-3.5f - 10f * (1f - Mathf.Cos(a)), 0.6f, 7f + 38f * Mathf.Sin(a));
			recorded.rotation_history[i] = Quaternion.LookRotation(new Vector3(-10f * Mathf.Sin(a), 0f, 38f * Mathf.Cos(a))) * Quaternion.Euler(0f, -20f, 0f);
			recorded.throttle_history[i] = 1f;
			recorded.steering_history[i] = -0.5f;
		}
		// The bot is placed on the first recorded frame.
		GameObject bot = Object.Instantiate(prefab, recorded.position_history[0], recorded.rotation_history[0]);
		// Tagged before the player's car comes, so the scripts that look for the tag Player at Start take the player's.
		bot.tag = "Bot";
		bot.GetComponent<Car>().AI = true;
		score.bot = bot.GetComponent<Car>();
	}

	static void DragStrip()
	{
		// The drag strip builds only a camera, the bot's recording and the race; it has no score
		// manager or touch controls.
		MainCamera().gameObject.AddComponent<CamManager>();
		Recorded_Drift recorded = Obj("Recorded_Drift").AddComponent<Recorded_Drift>();
		// The bot's run, down the middle lane: it waits out the countdown, then speeds up steadily.
		int frames = 240;
		int wait = 40;
		Allocate(recorded, frames);
		for (int i = 0; i < frames; i++)
		{
			float run = Mathf.Max(0, i - wait);
			// z = 0.0129 × run², so at run = 125 (frame 165) the bot is about 201 m out, the
			// finish line, and it reaches about 511 m by frame 239. Steering stays 0.
			recorded.position_history[i] = new Vector3(0f, 0.6f, run * run * 0.0129f);
			recorded.rotation_history[i] = Quaternion.identity;
			// Throttle stays at 0 during the first 40 frames, the countdown.
			recorded.throttle_history[i] = i < wait ? 0f : 1f;
		}

		Race race = Obj("Race", null, false).AddComponent<Race>();
		// The player's car is picked by the saved Car index and is built already started.
		race.CarPrefab = Cars()[PlayerPrefs.GetInt("Car")];
		race.CarPrefab.GetComponent<Car>().Started = true;
		race.horn_sound = Sound("horn", race.transform);
		// The two spawns are 4 m on either side of the bot's middle lane, and the finish is 201 m
		// ahead.
		race.spawns = new[] { Place(Obj("spawn0").transform, -4f, 0.6f, 0f), Place(Obj("spawn1").transform, 4f, 0.6f, 0f) };
		race.finish = Place(Obj("finish").transform, 0f, 0f, 201f);
		race.status = Label("status", Obj("Canvas").AddComponent<Canvas>().transform);
		race.gameObject.SetActive(true);
	}

	// Room for a recorded path of that many frames.
	static void Allocate(Recorded_Drift recorded, int frames)
	{
		// Four parallel arrays of the same length, replacing any arrays allocated earlier.
		recorded.position_history = new Vector3[frames];
		recorded.rotation_history = new Quaternion[frames];
		recorded.throttle_history = new float[frames];
		recorded.steering_history = new float[frames];
	}

	static GameObject CashItem(GameObject item)
	{
		// The cash item has a 1.5 m trigger and a TextMesh child named info for its script.
		item.AddComponent<MeshRenderer>().material = new Material("cash");
		Trigger(item, 1.5f);
		item.AddComponent<CashItem>().info = Add<TextMesh>("info", item.transform);
		return item;
	}

	static void Trigger(GameObject go, float size)
	{
		// A trigger cube of the given side, centred on the object.
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(size, size, size);
	}
}
