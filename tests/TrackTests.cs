/*
 * Each fact boots the game through Play on a fresh data folder, walks the menus with typed
 * commands, then drives the car with held keys, touch calls or waits, and checks the printed
 * screen, the scene's components and the saved preferences. ToTrack is the shared path from a
 * fresh start to a track picked by its place in the list. Play's state is static, so the tests
 * depend on the assembly-wide setting that runs them one at a time. Most tests end by checking
 * that Engine.lastException is null, so an error recorded by the engine fails the test even when
 * the visible checks pass.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tracks' jobs, each typed into the start on a fresh data folder, then the faults found in the branches they rest on.
public class TrackTests
{
	static Car Player
	{
		// Looked up on every read rather than kept, so after a restart, a return to the menu or a
		// new track it finds the car that is in the scene now.
		get { return GameObject.FindGameObjectWithTag("Player").GetComponent<Car>(); }
	}

	// From the garage of a fresh start to the track at that place in the list.
	static string ToTrack(int track)
	{
		Play.Fresh();
		Play.Type("MenuNew.GoTracks");
		// Each NextTrack moves one place on. ToTrack(1) presses it once and lands on the event
		// track that test 1 reaches the same way, while two presses reach the drag strip as in
		// test 7.
		for (int i = 0; i < track; i++)
		{
			Play.Type("MenuNew.NextTrack");
		}
		// "show" is typed in the same call as SelectTrack, so the returned text is the track's
		// first screen before any frame is waited, which callers check directly.
		return Play.Type("MenuNew.SelectTrack", "show");
	}

	// 1
	[Fact]
	public void TrackLoadsWithThePlayersCarAndTheNightAndSnowOfTheEvent()
	{
		Play.Fresh();
		// A part is selected and installed before racing; the checks below expect the Roadster on
		// both tracks, so the garage choice must carry into each track's scene.
		Play.Type("MenuNew.GoSelection", "MenuNew.SelectPart 1", "MenuNew.NextPart", "MenuNew.InstallPart", "MenuNew.GoBack");
		Assert.Contains("scene: city_drift", Play.Type("MenuNew.GoTracks", "MenuNew.SelectTrack", "wait 10", "show"));
		Assert.Equal("Roadster(Clone)", Player.name);
		// The same car is set up per scene: headlights off and a RL sideways stiffness of 2.25
		// here, against headlights on and 1.5 on the event track below, compared to two decimal
		// places.
		Assert.False(Player.transform.Find("Headlights").gameObject.activeSelf);
		Assert.Equal(2.25f, Player.RL.sidewaysFriction.stiffness, 2);

		// BackToMenu leaves the first track so the menu can be walked again to the second entry.
		Assert.Contains("scene: city_event", Play.Type("TouchControl.BackToMenu", "MenuNew.GoTracks", "MenuNew.NextTrack", "MenuNew.SelectTrack", "wait 10", "show"));
		Assert.Equal("Roadster(Clone)", Player.name);
		Assert.True(Player.transform.Find("Headlights").gameObject.activeSelf);
		Assert.Equal(1.5f, Player.RL.sidewaysFriction.stiffness, 2);
		Assert.Null(Engine.lastException);
	}

	// 2
	[Fact]
	public void KeyboardDrivesShiftsBrakesAndReverses()
	{
		Assert.Contains("speed: 0\ngear: 1\ntime: 00:00:50", ToTrack(0));
		// After 150 held frames the automatic gearbox has reached gear 2 and the printed clock has
		// moved from 00:00:50 to 00:03:38.
		string screen = Play.Type("hold W 150", "show");
		Assert.Contains("gear: 2", screen);
		Assert.Contains("time: 00:03:38", screen);
		Assert.True(Player.Speed > 40f);

		// Twenty frames of S while rolling forward only light the brakes; holding it 150 frames
		// more stops the car and takes it into reverse.
		Play.Type("hold S 20");
		Assert.True(Player.Brakes.activeSelf);
		Assert.Contains("gear: R", Play.Type("hold S 150", "show"));

		// After this sequence the gearbox is manual, gear stays 0 while W is held, and the engine
		// sound's pitch remains below 0.8.
		Play.Type("hold G 1", "hold LeftShift 1", "wait 5", "hold L 1", "hold W 50");
		Assert.False(Player.AutoGearBox);
		Assert.Equal(0, Player.gear);
		Assert.True(Player.RevEngineSound.pitch < 0.8f);

		// The same keys turn the automatic gearbox back on, so 300 frames of W end in gear 1 with
		// the dashboard reading 59 to 61.
		Assert.Contains("gear: 1", Play.Type("hold L 1", "hold LeftShift 1", "wait 5", "hold W 300", "show"));
		Assert.InRange(int.Parse(Play.Find<Dash>().speed.text), 59, 61);
		Assert.Contains("gear: N", Play.Type("hold LeftControl 1", "wait 5", "show"));
		Assert.Null(Engine.lastException);
	}

	// 3
	[Fact]
	public void TouchButtonsAndTiltDriveTheCarOnAPhone()
	{
		// The platform is switched so the track builds its touch controls; the finally block puts
		// the desktop platform back for the tests that follow.
		Application.platform = RuntimePlatform.Android;
		try
		{
			Play.Fresh();
			// Gearbox setting 1 shows the gearbox1 panel on the touch controls, where ShiftUp and
			// ShiftDown change gear by hand.
			Play.Type("MenuNew.GoSettings", "MenuNew.SetGearBox 1", "MenuNew.GoBack", "MenuNew.GoTracks", "MenuNew.SelectTrack");
			TouchControl touch = Play.Find<TouchControl>();
			Assert.True(touch.gearbox1.activeSelf);
			Assert.True(touch.Arrows_Controls.activeSelf);

			Play.Type("TouchControl.SetThrottle 1", "wait 75", "TouchControl.ShiftUp");
			Assert.Equal(2, Player.gear);
			Assert.True(Player.Speed > 40f);
			Play.Type("TouchControl.SetAxis 1");
			Assert.True(Player.transform.position.x > 2f);
			Play.Type("TouchControl.SetAxis 0", "TouchControl.SetThrottle 0", "TouchControl.SetBrake 1");
			Assert.True(Player.Brakes.activeSelf);
			Play.Type("TouchControl.SetBrake 0", "TouchControl.SetEbrake 1", "TouchControl.ShiftDown");
			Assert.Equal(1, Player.gear);
			// With the handbrake held the RL stiffness drops to 0.4, from 2.25 when driving
			// normally.
			Assert.Equal(0.4f, Player.RL.sidewaysFriction.stiffness, 2);

			Play.Type("TouchControl.BackToMenu", "MenuNew.GoSettings", "MenuNew.SetSteering 1", "MenuNew.GoBack", "MenuNew.GoTracks", "MenuNew.SelectTrack");
			Assert.True(Play.Find<TouchControl>().Tilt_Controls.activeSelf);
			Play.Type("tilt -0.25");
			// Tilt maps at twice its value: -0.25 gives a steer value of -0.5.
			Assert.Equal(-0.5f, Player.SteerValue);
			Assert.Null(Engine.lastException);
		}
		finally
		{
			Application.platform = RuntimePlatform.WindowsPlayer;
		}
	}

	// 4
	[Fact]
	public void SlidesScoreWithComboAndAreBankedAsCash()
	{
		ToTrack(0);
		// Two hundred frames of W build speed first; Space with D held for 40 frames then starts a
		// slide.
		Play.Type("hold W 200", "hold W,Space,D 40");
		DriftScore score = Play.Find<DriftScore>();
		Assert.True(score.drifting);
		Assert.Contains("bonus: DRIFT!", Play.Type("show"));

		// Slides to the right, left and right again with straight runs between them raise the
		// combo to x2.
		string screen = Play.Type("hold W,Space,D 60", "hold W 60", "hold W,Space,A 100", "hold W 60", "hold W,Space,D 100", "show");
		Assert.Contains("combo: x2\nbonus: COMBO DRIFT!", screen);
		int points = score.temp_score;
		Assert.Contains("score: " + points, screen);

		// After 200 idle frames the run is banked at points / 50 in integer division: 7,460 points
		// pay 149$ on top of the 1000 of a fresh start, and the raw points become the high score.
		Assert.Contains("cash_earned: Cash Earned: " + points / 50 + "$", Play.Type("wait 200", "show"));
		Assert.Equal(1000 + points / 50, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(points / 50, PlayerPrefs.GetInt("LastRacePrize"));
		Assert.Equal(points, ObscuredPrefs.GetInt("HighScore"));
		Assert.Null(Engine.lastException);
	}

	// 5
	[Fact]
	public void RKeyRecordsThePathIntoTheScenesRecording()
	{
		ToTrack(0);
		// R toggles recording, so one press starts it, 100 frames of W drive, and a second press
		// stops it.
		Play.Type("hold R 1", "hold W 100", "hold R 1");
		Recorded_Drift recorded = Play.Find<Recorded_Drift>();
		Assert.False(Player.Recording);
		Assert.Same(Player.position_history, recorded.position_history);
		Assert.Equal(1f, recorded.throttle_history[10]);
		Assert.True(recorded.position_history[20].z > recorded.position_history[10].z);
		Assert.True(recorded.position_history[10].z > 0f);
		// At one capture every fourth step, about 100 steps fill some 25 slots, so slot 30 is
		// still zero.
		Assert.Equal(Vector3.zero, recorded.position_history[30]);
		Assert.Null(Engine.lastException);

		// A capture every fourth step: 20000 more steps fill the 5000 frames; Recording stays on past them without an error.
		Play.Type("hold R 1", "wait 20100");
		// Slot 4999 is the last of the 5000, so a value there shows the buffer was filled to its
		// end.
		Assert.NotEqual(Vector3.zero, recorded.position_history[4999]);
		Assert.Null(Engine.lastException);
	}

	// 6
	[Fact]
	public void EventCountsDownThenScoresByTheDistanceToTheBot()
	{
		Assert.Contains("start_timer: Get Ready!", ToTrack(1));
		// The countdown steps every 50 frames from 3 to 1, and "Go!" shows 30 frames after 1, when
		// the bot starts.
		Assert.Contains("start_timer: 3", Play.Type("wait 50", "show"));
		Assert.Contains("start_timer: 2", Play.Type("wait 50", "show"));
		Assert.Contains("start_timer: 1", Play.Type("wait 50", "show"));
		Assert.Contains("start_timer: Go!", Play.Type("wait 30", "show"));
		Car bot = Play.Find<DriftScore>().bot;
		Assert.True(bot.Started);

		// Sliding close behind the bot gives the twin bonus and a score above zero while the bot
		// has moved past z 15.
		string screen = Play.Type("hold W 100", "hold W,Space,D 30", "show");
		Assert.Contains("bonus: TWIN DRIFT!!!", screen);
		Assert.DoesNotContain("score: 0", screen);
		Assert.True(bot.transform.position.z > 15f);
		// As the bot pulls away without the player drifting, the bonus text turns to GET CLOSER!
		// and then to VERY SLOW!.
		Assert.Contains("bonus: GET CLOSER!", Play.Type("wait 30", "show"));
		Assert.Contains("bonus: VERY SLOW!", Play.Type("wait 100", "show"));
		Assert.Null(Engine.lastException);
	}

	// 7
	[Fact]
	public void DragRaceIsWonForThePrizeThenBackToTheGarage()
	{
		Play.Fresh();
		// The prize is set ahead so the win can be checked against a known 300.
		PlayerPrefs.SetInt("LastRacePrize", 300);
		Play.Type("MenuNew.ClaimDayBonus 1000", "MenuNew.GoTracks", "MenuNew.NextTrack", "MenuNew.NextTrack");
		Assert.Contains("scene: drag_strip\nstatus: 3", Play.Type("MenuNew.SelectTrack", "show"));
		Assert.Contains("status: 2", Play.Type("wait 50", "show"));
		Assert.Contains("status: 1", Play.Type("wait 50", "show"));
		Assert.Contains("status: Go!", Play.Type("wait 50", "show"));
		Race race = Play.Find<Race>();
		// One horn sound plays for each of the 3, 2 and 1 steps.
		Assert.Equal(3, race.horn_sound.playCount);

		// A win means the bot is still short of the finish when the player's 450 held frames are
		// done.
		Assert.Contains("status: You Win!", Play.Type("hold W 450", "show"));
		Assert.True(race.bot.transform.position.z < race.finish.position.z);
		Assert.Contains("status: +300$", Play.Type("wait 50", "show"));
		Assert.Equal(300, PlayerPrefs.GetInt("Cash"));
		// About 100 frames after the prize shows, the race loads the menu scene by itself.
		Assert.Contains("scene: menu", Play.Type("wait 100", "show"));
		Assert.Null(Engine.lastException);
	}

	// 8
	[Fact]
	public void ChangeViewMovesTheCameraToTheDriversSeatAndBack()
	{
		ToTrack(0);
		Assert.Equal(Player.Cam.position, Camera.main.transform.position);
		// ChangeView toggles, so the first call puts the camera on the driver's position and
		// rotation and the second returns it to Cam.
		Play.Type("TouchControl.ChangeView");
		Assert.Equal(Player.driver.position, Camera.main.transform.position);
		Assert.Equal(Player.driver.rotation, Camera.main.transform.rotation);
		Play.Type("TouchControl.ChangeView");
		Assert.Equal(Player.Cam.position, Camera.main.transform.position);
	}

	// 9
	[Fact]
	public void PauseMenuShowsAndHidesAndBackGoesToTheGarage()
	{
		Assert.DoesNotContain("PAUSED", ToTrack(0));
		// SetPause toggles: the text shows after the first call and is gone after the second.
		Assert.Contains("paused: PAUSED", Play.Type("TouchControl.SetPause", "show"));
		Assert.DoesNotContain("PAUSED", Play.Type("TouchControl.SetPause", "show"));
		Assert.Contains("scene: menu", Play.Type("TouchControl.BackToMenu", "show"));
		Assert.Null(Engine.lastException);
	}

	// 10
	[Fact]
	public void CashItemsAndCheckpointsPay()
	{
		Play.Fresh();
		// A fixed seed makes the random placement of cash items the same on every run.
		Random.InitState(4);
		Play.Type("MenuNew.GoTracks", "MenuNew.SelectTrack");
		Transform points = Play.Find<CityItems>().transform;
		CashItem[] items = Object.FindObjectsOfType<CashItem>();
		Assert.InRange(items.Length, 2, 11);
		foreach (CashItem item in items)
		{
			// An item sits either at z -6 or on a CityItems child chosen from its x: the cast
			// applies to x + 40 before integer division, so x = 14 gives 54 / 9 = child 6.
			Assert.True(item.transform.position.z == -6f || item.transform.position == points.GetChild((int)(item.transform.position.x + 40f) / 9).position);
		}

		// Reversing 100 frames picks up items worth 100 to 900 in total, printed as info, and
		// plays the notification once.
		string screen = Play.Type("hold S 100", "show");
		int amount = PlayerPrefs.GetInt("Cash") - 1000;
		Assert.InRange(amount, 100, 900);
		Assert.Contains("info: " + amount + "$", screen);
		Assert.Equal(1, GameObject.Find("notification_fx").GetComponent<AudioSource>().playCount);

		// Driving forward shows the checkpoint timer at 13 without paying anything yet.
		Assert.Contains("checkpoint_timer: 13", Play.Type("hold W 150", "wait 10", "show"));
		Assert.Equal(1000 + amount, PlayerPrefs.GetInt("Cash"));
		screen = Play.Type("hold S 350", "show");
		Assert.Contains("checkpoint_reward: +150$", screen);
		int rewards = PlayerPrefs.GetInt("Cash") - 1000 - amount;
		// Every checkpoint reward is 150$, so the total must be a positive multiple of 150.
		Assert.True(rewards > 0 && rewards % 150 == 0);
		Assert.Null(Engine.lastException);
	}

	// 11
	[Fact]
	public void HittingTheMetallicWallSpawnsCrashFxAndDentsTheBody()
	{
		ToTrack(0);
		Vector3[] before = Player.body_mesh.mesh.vertices;
		Play.Type("hold W 250");
		// Until runs frames, up to 1000, so the crash effect has time to appear after the car
		// reaches the wall.
		Play.Until(() => Play.Find<CrashFX>() != null);
		CrashFX fx = Play.Find<CrashFX>();
		// The wall stands at z 200, and the effect must appear there to the nearest unit.
		Assert.Equal(200f, fx.transform.position.z, 0);
		AudioSource sound = fx.GetComponent<AudioSource>();
		Assert.Contains(sound.clip, fx.sounds);
		Assert.Equal(1, sound.playCount);
		Assert.True(Player.body_mesh.mesh.vertices[0].magnitude < before[0].magnitude);
		// The dent is where the front hit the wall: the rear of the body keeps its shape.
		Assert.Equal(before[2], Player.body_mesh.mesh.vertices[2]);
		// After 150 more frames the crash effect has removed itself.
		Play.Type("wait 150");
		Assert.Null(Play.Find<CrashFX>());
		Assert.Null(Engine.lastException);
	}

	// 12
	[Fact]
	public void WatchVideoAlternatesThenPays500AndHides()
	{
		Assert.Contains("text: GET\\n500$", ToTrack(0));
		// The button's text swaps after 75 frames; the \n is printed as two characters, not a line
		// break.
		Assert.Contains("text: WATCH\\nVIDEO", Play.Type("wait 75", "show"));
		// Showing the ad pays 500$ on top of the fresh 1000 and hides the button's text.
		string screen = Play.Type("WatchVideo.ShowAd", "show");
		Assert.Contains("Ad: video shown", screen);
		Assert.Contains("bank: 1500$", screen);
		Assert.DoesNotContain("text: ", screen);
		Assert.Equal(1500, PlayerPrefs.GetInt("Cash"));
	}

	// 13
	[Fact]
	public void AchievementShowsItsIconNameAndPrize()
	{
		ToTrack(0);
		string screen = Play.Type("achievements.ShowNow Drift King", "show");
		Assert.Contains("achievement_name: Drift King!\nachievement_prize: +1000$", screen);
		achievements achievement = Play.Find<achievements>();
		Assert.Equal("drift_king", achievement.ico.sprite.name);
		Assert.Equal(2000, PlayerPrefs.GetInt("Cash"));

		// An unknown name leaves the last achievement shown and pays nothing, so Cash stays at
		// 2000.
		Assert.Contains("achievement_name: Drift King!", Play.Type("achievements.ShowNow Nobody", "show"));
		Assert.Equal(2000, PlayerPrefs.GetInt("Cash"));
		Assert.Null(Engine.lastException);
	}

	// 14
	[Fact]
	public void ShareSavesAScreenshotAndHandsTheIntentToAndroid()
	{
		ToTrack(0);
		string path = Path.Combine(Play.Data, "ScreenShots", "temp_screenshot.png");
		// The capture is written at the end of a frame: the intent goes out only once the file is there.
		Play.Find<Share_Screenshot>().takeScreenShotAndShare();
		string printed = "";
		bool saved = false;
		// The file is checked before each frame, so saved records whether the screenshot existed
		// by the time the intent was printed.
		for (int i = 0; i < 10 && !printed.Contains("Share intent"); i++)
		{
			saved = File.Exists(path);
			printed = Play.Type("wait 1");
		}
		Assert.True(saved);
		Assert.Contains("Share intent: android.content.Intent setAction(ACTION_SEND)", printed);
		// The stream's URI is built from the test's own data folder, so the screenshot lands
		// inside that fresh folder.
		Assert.Contains("putExtra(EXTRA_STREAM, android.net.Uri.parse(file://" + Play.Data + "/ScreenShots/temp_screenshot.png))", printed);
		Assert.Contains("putExtra(EXTRA_TEXT, Check this game!Get it for FREE!\n)", printed);
		Assert.Contains("putExtra(EXTRA_SUBJECT, Share Screenshot!) setType(image/png)", printed);
		Assert.Null(Engine.lastException);
	}

	// 15
	[Fact]
	public void SceneryAnimatesAndFacesTheCamera()
	{
		ToTrack(0);
		Frame_Anim screen = Play.Find<Frame_Anim>();
		string shown = "";
		// Over 40 frames the frame index is recorded only when it changes, so repeats collapse and
		// the sequence must fit the 0121 ping-pong with more than four switches.
		for (int i = 0; i < 40; i++)
		{
			Play.Type("wait 1");
			string frame = System.Array.IndexOf(screen.frames, screen.mat.mainTexture).ToString();
			shown += shown.EndsWith(frame) ? "" : frame;
		}
		Assert.Contains(shown, "0121012101210121");
		Assert.True(shown.Length > 4);

		Material arrows = Play.Find<Map_Animations>().arrows_1;
		float offset = arrows.GetTextureOffset("_MainTex").x;
		Play.Type("wait 10");
		// Ten frames move the arrows' offset by -0.2, which is -0.02 per frame.
		Assert.Equal(offset - 0.2f, arrows.GetTextureOffset("_MainTex").x, 3);

		Transform info = Object.Instantiate(Player.player_info).transform;
		Play.Type("wait 1");
		foreach (Transform t in new[] { Play.Find<look_at_cam>().transform, info })
		{
			// A dot product of 1 between each object's forward direction and the direction to the
			// camera means it faces the camera exactly.
			Assert.Equal(1f, Vector3.Dot(t.forward, (Camera.main.transform.position - t.position).normalized), 3);
		}
		Assert.Null(Engine.lastException);
	}

	// 15: FlyCam has no scene
	[Fact]
	public void FlyCamFliesWhereTheKeysPoint()
	{
		Play.Fresh();
		Transform cam = new GameObject("FlyCam").AddComponent<FlyCam>().transform;
		// The mouse stays at the screen's centre, so only the keys move the camera: W along z with
		// x at 0, then D along x with z unchanged.
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Input.SetKey(KeyCode.W, true);
		Engine.Run(50);
		Assert.False(Cursor.visible);
		Assert.Equal(0f, cam.position.x, 3);
		Assert.True(cam.position.z > 0.5f);

		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.D, true);
		float z = cam.position.z;
		Engine.Run(50);
		Assert.True(cam.position.x > 0.5f);
		Assert.Equal(z, cam.position.z, 1);
		Assert.Null(Engine.lastException);
	}

	// 15: clicker has no scene
	[Fact]
	public void ClickerCountsClicksAndHidesItsTitle()
	{
		Play.Fresh();
		clicker counter = new GameObject("clicker").AddComponent<clicker>();
		counter.game_name = new GameObject("title").AddComponent<Text>();
		counter.score_text = new GameObject("score").AddComponent<Text>();
		Engine.Frame();
		Assert.Equal("0", counter.score_text.text);
		// Each press and release is spread over two frames, so three pairs make a count of 3, and
		// clicking hides the title.
		for (int i = 0; i < 3; i++)
		{
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Frame();
		}
		Assert.Equal("3", counter.score_text.text);
		Assert.False(counter.game_name.gameObject.activeSelf);
		Assert.Null(Engine.lastException);
	}

	// ---------------------------------------------------------------- faults in the branches the jobs rest on

	// The event's bot is built before the player's car: the dashboard, the controls, the score and the camera
	// must all take the player's car, not the bot; on the drag strip too.
	[Fact]
	public void TrackScriptsTakeThePlayersCarNotTheBot()
	{
		// On the event track the bot shares the scene, so each script must hold the car whose AI
		// flag is off.
		ToTrack(1);
		Car player = Player;
		Assert.False(player.AI);
		Assert.Same(player, Play.Find<Dash>().car);
		Assert.Same(player, Play.Find<TouchControl>().car);
		Assert.Same(player, Play.Find<DriftScore>().car);
		Assert.Equal(player.Cam.position, Camera.main.transform.position);

		// The drag strip is reached as in test 7, and Race must keep the player's object with the
		// camera on its Cam.
		Play.Type("TouchControl.BackToMenu", "MenuNew.ClaimDayBonus 1000", "MenuNew.GoTracks", "MenuNew.NextTrack", "MenuNew.NextTrack", "MenuNew.SelectTrack");
		Assert.Same(Play.Find<Race>().player, Player.gameObject);
		Assert.Equal(Player.Cam.position, Camera.main.transform.position);
		Assert.Null(Engine.lastException);
	}

	// Race came from a version whose garage was "garage" and whose prize was "Prize": a lost race pays nothing and returns to "menu".
	[Fact]
	public void DragRaceLostLateReturnsToTheGarageWithoutPrize()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("LastRacePrize", 300);
		Play.Type("MenuNew.ClaimDayBonus 1000", "MenuNew.GoTracks", "MenuNew.NextTrack", "MenuNew.NextTrack", "MenuNew.SelectTrack");
		Race race = Play.Find<Race>();
		// Waiting 380 frames before driving lets the bot cross the finish first, so the race is
		// lost, Cash stays at 0 and the menu loads afterwards.
		Assert.Contains("status: You Lose!", Play.Type("wait 380", "hold W 450", "show"));
		Assert.True(race.bot.transform.position.z > race.finish.position.z);
		Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
		Assert.Contains("scene: menu", Play.Type("wait 100", "show"));
		Assert.Null(Engine.lastException);
	}
}
