using System;
using System.Net.Http;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The score server's jobs, the gold shop through the billing stand-in, and the online car.
public class OnlineTests : IDisposable
{
	/// <summary>
	/// One server per test instance; tests may change its data directly through Get.
	/// </summary>
	readonly ScoreServer.ScoreServer server = ScoreServer.ScoreServer.Start();
	static readonly HttpClient http = new HttpClient();

	public OnlineTests()
	{
		ForgetStore();
	}

	// The store controller is static in IAP, as in the game: each test starts with a store not yet initialised.
	static void ForgetStore()
	{
		// The names must match IAP's private static fields; GetField gives null for a missing
		// name, and the SetValue call then throws.
		foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
		{
			typeof(IAP).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}

	public void Dispose()
	{
		// These flags are static, so without this reset a later test would see paid purchases or a
		// connected Photon.
		StandardPurchasingModule.PayForTests = false;
		PhotonNetwork.connected = false;
		server.Dispose();
	}

	string Get(string path)
	{
		// Blocks until the answer arrives; a failing status surfaces as an AggregateException from
		// Result.
		return http.GetStringAsync(server.Url + path).Result;
	}

	void Online()
	{
		Play.Fresh(server.Url);
		Play.Until(() => ObscuredPrefs.GetInt("SyncOldG") == 1);
	}

	string Hash()
	{
		return ObscuredPrefs.GetString("PlayerHashName");
	}

	[Fact]
	public void FirstStartSavesGoldsAndLaterStartsSyncThemFromTheServer()
	{
		Online();
		Assert.NotEqual("", Hash());
		Assert.Equal("golds:0", Get("/get_stats.php?hash=" + Hash()));

		// The gold count is changed on the server only; the restart must bring the 250 into the
		// game.
		Get("/save_stats.php?hash=" + Hash() + "&name=&golds=250");
		Play.Restart(server.Url);
		Play.Until(() => Play.Type("show").Contains("gold: 250 GLD"));
		Assert.Equal(250, ObscuredPrefs.GetInt("Gold"));
	}

	[Fact]
	public void GarageListsTheBestFiveScoresWithMedals()
	{
		string[] names = { "Ann", "Bob", "Cid", "Dee", "Eve", "Fay" };
		for (int i = 0; i < names.Length; i++)
		{
			// Six scores, 100 to 600; the list keeps the top five, so Fay is first, Bob (200)
			// fifth, and Ann (100) is left out.
			Get("/save_score.php?hash=h" + i + "&name=" + names[i] + "&data=" + (100 * (i + 1)) + "&last_hash=");
		}
		Online();
		Play.Until(() => Play.Type("show").Contains("top1: 1. Fay - 600"));

		string screen = Play.Type("show");
		Assert.Contains("top5: 5. Bob - 200", screen);
		Assert.DoesNotContain("Ann", screen);
		Assert.True(Play.Find<MenuNew>().top5.GetChild(4).GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void DriftBankedOnTheTrackIsSavedAndListedInBothTopFives()
	{
		Play.Fresh(server.Url);
		Play.Type("set player_name Alice", "MenuNew.SavePlayerName", "MenuNew.GoTracks", "MenuNew.SelectTrack");
		Play.Type("hold W 120", "hold W,Space,D 100", "wait 200");
		int score = ObscuredPrefs.GetInt("HighScore");
		Assert.True(score > 0);
		Play.Until(() => Get("/top_scores/" + Hash()) == "Alice," + score);
		Play.Until(() => Play.Type("show").Contains("top1: 1. Alice - " + score));

		Play.Type("TouchControl.BackToMenu");
		Play.Until(() => Play.Type("show").Contains("top1: 1. Alice - " + score));
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void NewHighScoreReplacesTheLowestOnceSixteenAreKept()
	{
		// Sixteen scores from 100 (h0) to 115; saving Alice's 500 must push out h0, the lowest.
		for (int i = 0; i < 16; i++)
		{
			Get("/save_score.php?hash=h" + i + "&name=P" + i + "&data=" + (100 + i) + "&last_hash=");
		}
		Online();
		PHP_Manager php = Play.Find<PHP_Manager>();
		Play.Until(() => php.top_scores_value.Length == 16 && (int)php.top_scores_value[15] == 115);

		php.StartCoroutine(php.SaveHighScore("Alice", "500"));
		Play.Until(() => Get("/top_scores.php").Split('\n').Length == 17 && Get("/top_scores.php").Contains(Hash()));
		Assert.DoesNotContain("h0\n", Get("/top_scores.php"));
		Assert.Equal("Alice,500", Get("/top_scores/" + Hash()));
	}

	[Fact]
	public void GoldOnlyCarBoughtWithGoldSavesTheNewCountToTheServer()
	{
		Online();
		// The server holds 500 gold; after the buy it holds 200, so the car cost 300 gold.
		Get("/save_stats.php?hash=" + Hash() + "&name=&golds=500");
		Play.Restart(server.Url);
		Play.Until(() => ObscuredPrefs.GetInt("Gold") == 500);

		Play.Type("MenuNew.GoSelection", "MenuNew.SelectPart 1", "MenuNew.NextPart", "MenuNew.NextPart", "MenuNew.NextPart", "MenuNew.InstallPart");
		Play.Until(() => Get("/get_stats.php?hash=" + Hash()) == "golds:200");
		Assert.Equal(2, PlayerPrefs.GetInt("Car"));
	}

	[Fact]
	public void ServerDownLeavesTheGameOfflineAndTheGarageGoesOn()
	{
		server.Dispose();
		Play.Fresh(server.Url);
		// Gives real time, about 200 pauses of 2 ms, for the connection to the stopped server to
		// fail.
		for (int i = 0; i < 200; i++)
		{
			System.Threading.Thread.Sleep(2);
			Play.Type("wait 1");
		}
		Assert.False(Play.Find<PHP_Manager>().online);

		Play.Type("MenuNew.ClaimDayBonus 100");
		Assert.Equal(1100, PlayerPrefs.GetInt("Cash"));
	}

	[Fact]
	public void StoreAnswersUnpaidAndTheShopCloses()
	{
		Online();
		// PayForTests is false here, so the store declines the payment and the shop closes.
		string printed = Play.Type("MenuNew.Open_Gold_IAP", "IAP.Buy100Gold");

		Assert.Contains("PurchaseFailureReason: PaymentDeclined", printed);
		Assert.False(Play.Find<MenuNew>().IAP_Gold_Mode);
		Assert.Equal(0, ObscuredPrefs.GetInt("Gold"));
	}

	[Fact]
	public void PaidPurchaseAddsGoldSavesItAndUnknownProductOnlyClosesTheShop()
	{
		Online();
		StandardPurchasingModule.PayForTests = true;
		string screen = Play.Type("MenuNew.Open_Gold_IAP", "IAP.Buy500Gold", "show");

		Assert.Contains("gold: 500 GLD", screen);
		Assert.False(Play.Find<MenuNew>().IAP_Gold_Mode);
		Play.Until(() => Get("/get_stats.php?hash=" + Hash()) == "golds:500");

		Play.Type("MenuNew.Open_Gold_IAP");
		// An unknown product id only closes the shop; the gold stays at 500.
		Play.Find<IAP>().ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("gold_9", ProductType.Consumable))));
		Assert.False(Play.Find<MenuNew>().IAP_Gold_Mode);
		Assert.Equal(500, ObscuredPrefs.GetInt("Gold"));
	}

	[Fact]
	public void OfflineStoreDoesNothingAndRestoreIsRefused()
	{
		Online();
		Play.Find<PHP_Manager>().online = false;
		StandardPurchasingModule.PayForTests = true;
		Assert.DoesNotContain("Purchasing", Play.Type("IAP.Buy1000Gold"));
		Assert.Equal(0, ObscuredPrefs.GetInt("Gold"));
		// The store is initialised, so restore fails on the platform check; once the store is
		// forgotten, it fails as not initialized.
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform.", Play.Type("IAP.RestorePurchases"));

		ForgetStore();
		Assert.Contains("RestorePurchases FAIL. Not initialized.", Play.Type("IAP.RestorePurchases"));
	}

	[Fact]
	public void OnlineCarSendsNameLooksAndPoseToTheOtherPlayersCopy()
	{
		Play.Fresh(server.Url);
		ObscuredPrefs.SetString("PlayerName", "Alice");
		PlayerPrefs.SetFloat("Coupe(Clone)Camber", 5f);
		// Set before the track loads, so the car is spawned as a networked one with a view id.
		PhotonNetwork.connected = true;
		Play.Type("MenuNew.GoTracks", "MenuNew.SelectTrack");

		Car mine = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();
		PhotonView view = mine.GetComponent<PhotonView>();
		Assert.True(view.isMine);
		Assert.NotEqual(0, view.viewID);

		// A copy from the Photon prefab with the same viewID takes this car's stream; 354 is the
		// other side's -6 degrees as localEulerAngles reports it, in 0 to 360.
		Car copy = UnityEngine.Object.Instantiate(PhotonNetwork.prefabs["Coupe"]).GetComponent<Car>();
		copy.GetComponent<PhotonView>().viewID = view.viewID;
		Play.Type("wait 5");
		PhotonNetwork.Join(new PhotonPlayer(2));
		mine.transform.position = new Vector3(10f, 0.6f, 10f);
		Play.Type("wait 50");

		Assert.Equal("NetPlayer", copy.tag);
		Assert.Equal("Alice", copy.transform.Find("player_info(Clone)/name").GetComponent<TextMesh>().text);
		Assert.Equal(354f, copy.FL.transform.parent.localEulerAngles.z, 1);
		Assert.True(Vector3.Distance(copy.transform.position, mine.transform.position) < 1f);
		// Sideways speed makes the car slide, and the copy should then emit wheel smoke.
		mine.GetComponent<Rigidbody>().velocity = mine.transform.right * 6f + mine.transform.forward * 10f;
		Play.Type("hold Space 5");
		Assert.True(copy.RR.transform.Find("smoke").GetComponent<ParticleSystem>().emitCount > 0);

		Play.Type("TouchControl.BackToMenu");
		Assert.False(PhotonNetwork.connected);
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
