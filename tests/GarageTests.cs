/*
 * Drives the garage menu with Play's typed commands and checks three things: the text that
 * Play.Type returns, what PlayerPrefs and ObscuredPrefs hold, and what the MenuNew component's
 * fields say. Every test begins with Play.Fresh. Play.Restart then reloads on the same data, which
 * shows that values are kept. The numbered tests follow the garage's jobs. The tests after the
 * divider set prefs by hand before a restart or before typing, to reach branches such as a wrapped
 * day bonus or a player short of cash.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The garage's jobs, each typed into the start on a fresh data folder, then the branches they rest on.
public class GarageTests
{
	/// <summary>
	/// Calls Play.Find on every read, so a test that restarts gets the menu that is current then;
	/// tests that keep a MenuNew in a local hold that one object.
	/// </summary>
	static MenuNew Menu
	{
		get { return Play.Find<MenuNew>(); }
	}

	[Fact]
	public void FirstLaunchGivesStartingCashTracksAndTheGarageCar()
	{
		Play.Fresh();
		string screen = Play.Type("show");

		Assert.Contains("scene: menu", screen);
		Assert.Contains("cash: 1000 CR", screen);
		Assert.Contains("gold: 0 GLD", screen);
		Assert.Contains("car_name: Coupe", screen);
		Assert.Contains("prompt: ENTER YOUR NAME", screen);
		// Tracks 0 and 1 start unlocked and track 2 stays locked until bought
		// (TrackIsBoughtWithCashAndLoaded sets it to 1).
		Assert.Equal(1, PlayerPrefs.GetInt("Track0"));
		Assert.Equal(1, PlayerPrefs.GetInt("Track1"));
		Assert.Equal(0, PlayerPrefs.GetInt("Track2"));
		// The garage car is an instance of the Coupe prefab, so its name has Unity's (Clone)
		// suffix, and the per-car pref keys checked later, such as Coupe(Clone)Wheel, start with
		// that name.
		Assert.Equal("Coupe(Clone)", Play.Find<MenuNew>().car.name);
		Assert.Null(Engine.lastException);
	}

	// 1
	[Fact]
	public void DayBonusIsClaimedOnceADay()
	{
		Play.Fresh();
		// Four day slots; on a first launch only the first can be claimed.
		Assert.Contains("label: CLAIM NOW\nlabel: WAITING..\nlabel: WAITING..\nlabel: WAITING..", Play.Type("show"));

		// Claiming adds the given amount: 1000 + 100 = 1100. LastBonus becomes 1, the slot for the
		// next day, and the day labels go away.
		string screen = Play.Type("MenuNew.ClaimDayBonus 100", "show");
		Assert.Contains("cash: 1100 CR", screen);
		Assert.DoesNotContain("label:", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("LastBonus"));

		// After a restart on the same data the day is already claimed, so no slot offers a claim.
		Play.Restart();
		Assert.DoesNotContain("CLAIM", Play.Type("show"));
	}

	// 2
	[Fact]
	public void PlayerNameIsKeptAndAShortOneRefused()
	{
		Play.Fresh();
		// Al has two letters and is refused with one error click, and the prompt stays.
		Assert.Contains("prompt: ENTER YOUR NAME", Play.Type("set player_name Al", "MenuNew.SavePlayerName", "show"));
		Assert.Equal(1, Menu.Click_Error.playCount);

		Assert.DoesNotContain("ENTER YOUR NAME", Play.Type("set player_name Alice", "MenuNew.SavePlayerName", "show"));
		Assert.Equal("Alice", ObscuredPrefs.GetString("PlayerName"));
		Play.Restart();
		Assert.Contains("player_name_text: Alice", Play.Type("show"));
	}

	// 3
	[Fact]
	public void SettingsAreAppliedAndKept()
	{
		Play.Fresh();
		// Level 0 is the low setting: antialiasing off, far clip 200 and textures one step down.
		Play.Type("MenuNew.GoSettings", "set volume 0.5", "set music 0.3", "set sensitivity 2", "MenuNew.SetGraphicsLevel 0", "MenuNew.SetGearBox 1", "MenuNew.SetSteering 1");

		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Volume"));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(0.3f, Play.Find<random_song>().GetComponent<AudioSource>().volume);
		Assert.Equal(2f, PlayerPrefs.GetFloat("Sensitivity"));
		Assert.Equal(1, PlayerPrefs.GetInt("GearBox"));
		Assert.Equal(1, PlayerPrefs.GetInt("ControlsMode"));
		GraphicSettings graphics = Play.Find<GraphicSettings>();
		Assert.False(graphics.antialiasing.enabled);
		Assert.Equal(200f, Camera.main.farClipPlane);
		Assert.Equal(1, QualitySettings.masterTextureLimit);

		// Level 2 turns bloom on and raises the far clip to 400; GoBack must also hide the
		// settings group.
		Play.Type("MenuNew.SetGraphicsLevel 2", "MenuNew.GoBack");
		Assert.True(graphics.bloom.enabled);
		Assert.Equal(400f, Camera.main.farClipPlane);
		Assert.False(Menu.SettingsGroup.gameObject.activeSelf);
	}

	// 4 (the Gold_Only car bought with gold: OnlineTests.GoldOnlyCarBoughtWithGoldSavesTheNewCountToTheServer)
	[Fact]
	public void CarsAreBrowsedAndBoughtWithCash()
	{
		Play.Fresh();
		// Part 1 is the car list, opened on the car already owned.
		Assert.Contains("price: OWNED", Play.Type("MenuNew.GoSelection", "MenuNew.SelectPart 1", "show"));
		string screen = Play.Type("MenuNew.NextPart", "show");
		Assert.Contains("car_name: Roadster", screen);
		// Roadster shows both prices; GT has only a gold price, so no cash price line appears.
		Assert.Contains("price: 800 CR\nprice_gold: 60 GLD", screen);
		screen = Play.Type("MenuNew.NextPart", "show");
		Assert.Contains("car_name: GT", screen);
		Assert.Contains("price_gold: 300 GLD", screen);
		Assert.DoesNotContain("price: ", screen);

		// Back to the Roadster and buy it: 1000 - 800 = 200 cash, Car index 1, and an owned flag
		// under the instance name.
		Play.Type("MenuNew.PrevPart", "MenuNew.InstallPart");
		Assert.Equal(200, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(1, PlayerPrefs.GetInt("Car"));
		Assert.Equal(1, PlayerPrefs.GetInt("Roadster(Clone)"));

		// Opening the car list again and leaving swaps the menu's car for the bought Roadster.
		Play.Type("MenuNew.SelectPart 1", "MenuNew.GoBack");
		Assert.Equal("Roadster(Clone)", Menu.car.name);
	}

	// 5
	[Fact]
	public void PartsShowTheirPricesAndAreBoughtOrPutBack()
	{
		Play.Fresh();
		Play.Type("MenuNew.GoSelection");
		// Cash and gold prices of the first option after stock for parts 3 to 9, indexed by part -
		// 3; part 8, for example, reads 300 CR and 10 GLD.
		string[] prices = { "600 CR\nprice_gold: 20", "450 CR\nprice_gold: 15", "450 CR\nprice_gold: 15", "375 CR\nprice_gold: 12", "525 CR\nprice_gold: 18", "300 CR\nprice_gold: 10", "750 CR\nprice_gold: 25" };
		for (int part = 3; part <= 9; part++)
		{
			Assert.Contains("price: STOCK", Play.Type("MenuNew.SelectPart " + part, "show"));
			// Next, Next, Prev lands on option 1, so the price must be the same after going past
			// it and coming back.
			Assert.Contains("price: " + prices[part - 3] + " GLD", Play.Type("MenuNew.NextPart", "MenuNew.NextPart", "MenuNew.PrevPart", "show"));
			Play.Type("MenuNew.GoBack");
		}

		// Buying part 3's option 1 at 600 leaves 400 cash.
		Play.Type("MenuNew.SelectPart 3", "MenuNew.NextPart", "MenuNew.InstallPart");
		Assert.Equal(400, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(1, PlayerPrefs.GetInt("Coupe(Clone)Wheel"));
		Assert.Contains("price: OWNED", Play.Type("MenuNew.SelectPart 3", "MenuNew.NextPart", "show"));

		// Part 4 is only looked at: leaving without buying puts the stock front bumper back, while
		// the bought rims (child 1) stay on.
		Play.Type("MenuNew.GoBack", "MenuNew.SelectPart 4", "MenuNew.NextPart", "MenuNew.GoBack");
		Car car = Menu.car;
		Assert.True(car.FrontBumpers.GetChild(0).gameObject.activeSelf);
		Assert.False(car.FrontBumpers.GetChild(1).gameObject.activeSelf);
		Assert.True(car.transform.Find("FL/Wheel/WHEEL/Rims").GetChild(1).gameObject.activeSelf);
	}

	// 6
	[Fact]
	public void PaintIsPickedKeptAndRecalled()
	{
		Play.Fresh();
		MenuNew menu = Menu;
		// Part 2 is paint; two steps reach colour 2 of the 242, which shows on the body at once.
		Assert.Contains("price: Color: 2", Play.Type("MenuNew.GoSelection", "MenuNew.SelectPart 2", "MenuNew.NextPart", "MenuNew.NextPart", "show"));
		Assert.True(menu.paint_menu.activeSelf);
		Assert.Equal(242, menu.colors.Length);
		Assert.Equal(menu.colors[2], menu.car.BodyColor);

		Play.Type("MenuNew.InstallPart");
		// Installing saves the colour under the car's name and also in recent body slot 0.
		Assert.Equal(menu.colors[2].r, PlayerPrefs.GetFloat("Coupe(Clone)BodyColorR"));
		Assert.Equal(menu.colors[2].g, PlayerPrefs.GetFloat("RecentBodyColorG0"));

		// SetWheelsPaint moves the paint menu to the rims; one step gives white, which is saved to
		// recent rims slot 0.
		Play.Type("MenuNew.SelectPart 2", "MenuNew.SetWheelsPaint", "MenuNew.NextPart", "MenuNew.InstallPart");
		Assert.Equal(Color.white, menu.car.RimsColor);
		Assert.Equal(1f, PlayerPrefs.GetFloat("RecentRimsColorB0"));

		// Recalling recent slot 1 paints the body white and saves it as the car's body colour with
		// no InstallPart.
		Play.Type("MenuNew.SelectPart 2", "MenuNew.LoadFromRecentColor 1");
		Assert.Equal(Color.white, menu.car.BodyColor);
		Assert.Equal(1f, PlayerPrefs.GetFloat("Coupe(Clone)BodyColorB"));
	}

	// 7
	[Fact]
	public void EnginesAreBoughtWithCashAndDrivenWith()
	{
		Play.Fresh();
		// The 1000 bonus gives 2000 cash; the stock I4 is already owned.
		Assert.Contains("engine_price: OWNED\nengine_name: I4 1.6\nengine_power: 180 HP", Play.Type("MenuNew.ClaimDayBonus 1000", "MenuNew.GoSelection", "MenuNew.GoEngineMode", "show"));
		Assert.Contains("engine_price: 1500 CR\nengine_name: I6 2.5 Turbo\nengine_power: 240 HP", Play.Type("MenuNew.NextEngine", "MenuNew.NextEngine", "MenuNew.PrevEngine", "show"));

		// The I6 costs 1500 (2000 - 1500 = 500). The third engine is then refused with one error
		// click, so the I6 stays the car's engine.
		Play.Type("MenuNew.SelectEngine", "MenuNew.GoEngineMode", "MenuNew.NextEngine", "MenuNew.NextEngine", "MenuNew.SelectEngine");
		Assert.Equal(500, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(1, Menu.Click_Error.playCount);
		Assert.Equal("I6 2.5 Turbo", PlayerPrefs.GetString("Coupe(Clone)Engine"));

		// Loading a track spawns the Player car with the saved engine and its 240 HP.
		Play.Type("MenuNew.GoBack", "MenuNew.GoTracks", "MenuNew.SelectTrack");
		Car car = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();
		Assert.Equal("I6 2.5 Turbo", car.CurrentEngine);
		Assert.Equal(240, car.SHP);
	}

	// 8
	[Fact]
	public void SuspensionMovesTheWheelsAndIsKept()
	{
		Play.Fresh();
		Car car = Menu.car;
		// Camber, drop and radius reach the wheels as soon as each is set, and they are saved
		// under the car's name.
		Play.Type("MenuNew.GoSuspensionMode", "set camber 5", "set drop 0.05", "set radius 0.02");
		Assert.Equal(6f, car.FR.transform.parent.localEulerAngles.z, 3);
		Assert.Equal(0.26f, car.FL.suspensionDistance, 3);
		Assert.Equal(0.81f, car.RR.transform.parent.localScale.y, 3);
		Assert.Equal(5f, PlayerPrefs.GetFloat("Coupe(Clone)Camber"));
		Assert.Equal(0.02f, PlayerPrefs.GetFloat("Coupe(Clone)Radius"));

		// The wheel still reads 6 after a direct SetCamber(0) and GoBack, so leaving the menu
		// leaves the saved camber on the wheel.
		car.SetCamber(0f);
		Play.Type("MenuNew.GoBack");
		Assert.Equal(6f, car.FR.transform.parent.localEulerAngles.z, 3);
		Assert.False(Menu.SuspensionMenu.activeSelf);
	}

	// 9
	[Fact]
	public void TuningIsKeptAndRedrawsTheDyno()
	{
		Play.Fresh();
		string screen = Play.Type("MenuNew.GoTune", "show");
		// Defaults are 1.0 bar boost, 14.7 AFR and 7500 rpm, with a curve that peaks at the stock
		// engine's 180 HP.
		Assert.Contains("text: BOOST: 1.0 BAR\ntext: FUEL RATIO: 14.7 AFR\ntext: REV LIMIT: 7500 RPM", screen);
		Assert.Contains("Max_Power: 180.0HP", screen);

		// The fifth dyno point moves to the new 8000 rpm limit, and the redraw keeps 200 points
		// per curve.
		screen = Play.Type("set boost 1.5", "set fuel 12.7", "set rev_limit 8000", "show");
		Assert.Contains("text: BOOST: 1.5 BAR\ntext: FUEL RATIO: 12.7 AFR\ntext: REV LIMIT: 8000 RPM", screen);
		Assert.Contains("rpm4: 8000", screen);
		Assert.Contains("power4: 261", screen);
		Assert.Contains("Max_Power: 249.0HP\nMax_Torque: 326.2NM", screen);
		Assert.Equal(12.7f, PlayerPrefs.GetFloat("Coupe(Clone)FuelRatio"));
		Assert.Equal(200, Menu.Graph.Find("power_points").childCount);
		Assert.Equal(200, Menu.Graph.Find("torque_points").childCount);
	}

	// 10
	[Fact]
	public void TracksShowPriceOrNameAndLoad()
	{
		Play.Fresh();
		// Owned tracks show their scene name and RACE; the third shows its price and BUY.
		Assert.Contains("track_price: city_drift\ngo_track: RACE", Play.Type("MenuNew.GoSelection", "MenuNew.GoTracks", "show"));
		Assert.Contains("track_price: city_event\ngo_track: RACE", Play.Type("MenuNew.NextTrack", "show"));
		Assert.Contains("track_price: 2000 CR\ngo_track: BUY", Play.Type("MenuNew.NextTrack", "show"));

		// With 1000 cash the 2000 track is refused with an error click and stays locked; stepping
		// back to an owned track loads it.
		Assert.Contains("scene: menu", Play.Type("MenuNew.SelectTrack", "show"));
		Assert.Equal(1, Menu.Click_Error.playCount);
		Assert.Equal(0, PlayerPrefs.GetInt("Track2"));

		Assert.Contains("scene: city_event", Play.Type("MenuNew.PrevTrack", "MenuNew.SelectTrack", "show"));
	}

	// 11
	[Fact]
	public void ConsoleRefusesEveryCode()
	{
		Play.Fresh();
		MenuNew menu = Menu;
		// Console_Ok fails with the empty code and again with MONEY: two error clicks and no
		// change to cash.
		Play.Type("MenuNew.GoCosole", "MenuNew.Console_Ok", "set console_code MONEY", "MenuNew.Console_Ok");
		Assert.Equal("MONEY", menu.code);
		Assert.Equal(2, menu.Click_Error.playCount);
		Assert.Equal(1000, PlayerPrefs.GetInt("Cash"));
	}

	// 12
	[Fact]
	public void GoldShopOpensAndCloses()
	{
		Play.Fresh();
		Play.Type("MenuNew.Open_Gold_IAP");
		Assert.True(Menu.IAP_Gold_Menu.activeSelf);
		// Leaving a gold shop opened from the main menu returns to the main menu mode.
		Play.Type("MenuNew.GoBack");
		Assert.False(Menu.IAP_Gold_Menu.activeSelf);
		Assert.True(Menu.MainMenuMode);
	}

	// 13
	[Fact]
	public void ChangeSongPlaysTheNextAndExitKeepsPrefs()
	{
		Play.Fresh();
		random_song song = Play.Find<random_song>();
		// The modulo wraps the index, so with 3 songs the current song 2 is followed by song 0.
		int next = (song.current + 1) % song.songs.Length;
		Play.Type("MenuNew.ChangeSong");
		Assert.Same(song.songs[next], song.GetComponent<AudioSource>().clip);
		Assert.True(song.GetComponent<AudioSource>().isPlaying);

		// Exit sets Engine.quit, and the bonus claimed before it is still there after a restart
		// (1100).
		Play.Type("MenuNew.ClaimDayBonus 100", "MenuNew.Exit");
		Assert.True(Engine.quit);
		Play.Restart();
		Assert.Contains("cash: 1100 CR", Play.Type("show"));
	}

	// ---------------------------------------------------------------- branches the jobs rest on

	[Fact]
	public void NextDaysBonusFollowsTheLastAndTheFourthWrapsToTheFirst()
	{
		Play.Fresh();
		// LastBonus 3 with an old LastDay makes day 4 the one to claim; claiming it wraps
		// LastBonus back to 0.
		PlayerPrefs.SetInt("LastBonus", 3);
		PlayerPrefs.SetString("LastDay", "01/01/2000");
		Play.Restart();
		Assert.Contains("label: CLAIMED\nlabel: CLAIMED\nlabel: CLAIMED\nlabel: CLAIM NOW", Play.Type("show"));
		Play.Type("MenuNew.ClaimDayBonus 500");
		Assert.Equal(0, PlayerPrefs.GetInt("LastBonus"));
	}

	[Fact]
	public void ShortOfCashACarOrPartOpensTheGoldShopAndBuysNothing()
	{
		Play.Fresh();
		// 100 cash is short of the 800 Roadster, so the gold shop opens, and GoBack from it
		// returns to the parts mode it came from.
		PlayerPrefs.SetInt("Cash", 100);
		MenuNew menu = Menu;
		Play.Type("MenuNew.GoSelection", "MenuNew.SelectPart 1", "MenuNew.NextPart", "MenuNew.InstallPart");
		Assert.True(menu.IAP_Gold_Menu.activeSelf);
		Play.Type("MenuNew.GoBack");
		Assert.False(menu.IAP_Gold_Menu.activeSelf);
		Assert.True(menu.TuningMode);

		// Part 8's option 1 costs 300 CR and is refused as well: two error clicks in all, and
		// nothing is bought.
		Play.Type("MenuNew.GoBack", "MenuNew.SelectPart 8", "MenuNew.NextPart", "MenuNew.InstallPart");
		Assert.Equal(2, menu.Click_Error.playCount);
		Assert.Equal(100, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(0, PlayerPrefs.GetInt("Car"));
		Assert.Equal(0, PlayerPrefs.GetInt("Coupe(Clone)Exhaust1"));
	}

	[Fact]
	public void StockPartIsPutBackFree()
	{
		Play.Fresh();
		// Buy the 600 wheel (400 left), then install the stock entry, which is free and sets the
		// owned flag back to 0.
		Play.Type("MenuNew.GoSelection", "MenuNew.SelectPart 3", "MenuNew.NextPart", "MenuNew.InstallPart");
		Assert.Contains("price: STOCK", Play.Type("MenuNew.SelectPart 3", "MenuNew.InstallPart", "show"));
		Assert.Equal(400, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(0, PlayerPrefs.GetInt("Coupe(Clone)Wheel"));
	}

	[Fact]
	public void GoldOnlyCarIsRefusedWithoutEnoughGold()
	{
		Play.Fresh();
		// Waits until the game is online; with 0 gold the 300 GLD GT is refused and the gold shop
		// opens.
		Play.Until(() => Play.Find<PHP_Manager>().online);
		Play.Type("MenuNew.GoSelection", "MenuNew.SelectPart 1", "MenuNew.NextPart", "MenuNew.NextPart", "MenuNew.InstallPart");
		Assert.Equal(1, Menu.Click_Error.playCount);
		Assert.True(Menu.IAP_Gold_Mode);
		Assert.Equal(0, PlayerPrefs.GetInt("GT(Clone)"));
		Assert.Equal(1000, PlayerPrefs.GetInt("Cash"));
	}

	[Fact]
	public void TrackIsBoughtWithCashAndLoaded()
	{
		Play.Fresh();
		// 2500 - 2000 = 500 after buying the third track, which then loads.
		PlayerPrefs.SetInt("Cash", 2500);
		Assert.Contains("scene: drag_strip", Play.Type("MenuNew.GoTracks", "MenuNew.NextTrack", "MenuNew.NextTrack", "MenuNew.SelectTrack", "show"));
		Assert.Equal(500, PlayerPrefs.GetInt("Cash"));
		Assert.Equal(1, PlayerPrefs.GetInt("Track2"));
	}
}
