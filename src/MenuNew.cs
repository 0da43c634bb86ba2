/*
 * Runs the garage and main menu of a racing game. Start loads saved settings from PlayerPrefs,
 * shows the daily bonus once per day, spawns the saved car and fills the UI labels. After that,
 * FixedUpdate runs every physics step: it orbits and eases the camera and fades each menu's
 * CanvasGroup in or out according to a set of bool mode flags. Button handlers set those flags and
 * step CurrentIndex through cars, parts, colors, tracks and engines, previewing each one on the
 * spawned Car. Purchases read and write credits in PlayerPrefs and gold in ObscuredPrefs, and
 * record ownership under keys built from car.name. GoBack discards any previews by reapplying the
 * saved keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuNew : MonoBehaviour {

	/// <summary>
	/// Found in Start; it supplies the top score arrays, the online flag and the SaveGolds
	/// coroutine.
	/// </summary>
	public PHP_Manager php_manager;

	/// <summary>
	/// Gold balance copied from ObscuredPrefs by ResetStats, used only for display; spending reads
	/// and writes ObscuredPrefs directly.
	/// </summary>
	public ObscuredInt golds;

	/// <summary>
	/// Up to five highest scores in descending order, filled by ResetHighScores; the name for each
	/// score is at the same index in top5_players_names.
	/// </summary>
	public int[] top5_players;
	public string[] top5_players_names;
	/// <summary>
	/// Each child is a Text row for one rank; a row's optional first child is a medal that is shown
	/// only while that row has an entry.
	/// </summary>
	public Transform top5;

	//UI
	public InputField player_name;
	/// <summary>
	/// Holds the text from the name field through SetPlayerName; it is saved only when
	/// SavePlayerName finds at least 3 characters.
	/// </summary>
	public string p_name;
	public Text car_name;
	public Text player_name_text;
	public Text cash_text;
	public Text gold_text;

	//Music Spawner
	public GameObject music;

	//Day Bonus
	public string date_now;
	/// <summary>
	/// Has one child per bonus day; each child has a "button" whose first child holds the label
	/// text.
	/// </summary>
	public GameObject DayBonusMenu;
	public Color highligted_color;
	public Color disabled_color;

	/// <summary>
	/// The car currently spawned in the garage; most handlers dereference it, so they depend on
	/// SpawnCar having assigned it, which happens only after a 0.2 second wait.
	/// </summary>
	public Car car;
	/// <summary>
	/// Car prefabs, indexed by the saved "Car" int and by CurrentIndex while the "Car" part is
	/// selected.
	/// </summary>
	public GameObject[] cars;

	// Spawn car
	public Transform Spawn;

	// Modes
	public bool SelectionMode;
	/// <summary>
	/// Each mode flag has a CanvasGroup that FixedUpdate fades in while the flag is true, and fades
	/// out and deactivates once alpha drops below 0.01; more than one flag can be true at the same
	/// time.
	/// </summary>
	public CanvasGroup SelectionModeGroup;

	public bool MainMenuMode;
	public CanvasGroup MainMenuGroup;

	public RectTransform selectionbutton;

	public bool TuningMode;
	public CanvasGroup TuningGroup;

	/// <summary>
	/// Set from the name of the chosen CamTargets entry; string comparisons against it ("Paint",
	/// "Car", "Wheel", "FrontBumper" and so on) choose what NextPart, PrevPart, InstallPart and
	/// ResetPrice do.
	/// </summary>
	public string CurrentPartName;
	public int CurrentPartIndex;

	/// <summary>
	/// Position within the current part's list; -1 means nothing is previewed yet, so the first
	/// NextPart lands on 0.
	/// </summary>
	public int CurrentIndex;

	public Image Race_Glow;
	public Image Selection_Glow;

	public Transform CamTarget;
	/// <summary>
	/// Entry 0 is the main menu view; the other entries line up with the part indexes passed to
	/// SelectPart, and that same index looks up part_prices.
	/// </summary>
	public Transform[] CamTargets;

	public Transform[] targets;
	/// <summary>
	/// Parallel to targets; in selection mode each screen_points label follows the target at the
	/// same index.
	/// </summary>
	public RectTransform[] screen_points;
	public Canvas canvas;
	/// <summary>
	/// Read once in Start from the CanvasScaler and multiplied into projected screen positions.
	/// </summary>
	public float scale_factor;

	/// <summary>
	/// Copy of the index given to SelectPart, used only to look up part_prices and
	/// part_prices_gold.
	/// </summary>
	public int curent_part_index;
	/// <summary>
	/// Base credit price for each part; ResetPrice scales it by the variant index.
	/// </summary>
	public int[] part_prices;
	public int[] part_prices_gold;
	/// <summary>
	/// Price of the item on preview; ResetPrice sets it and InstallPart charges it.
	/// </summary>
	public int price;
	public int price_gold;

	public Text price_text;
	public Text price_gold_text;

	/// <summary>
	/// Smoothed orbit deltas added to the camera pivot each step; they decay toward zero when there
	/// is no drag input.
	/// </summary>
	public float move_x;
	public float move_y;

	public Transform CAM;

	//color picker
	public Color[] colors;
	/// <summary>
	/// Gloss colors parallel to colors; GenerateColors fills both arrays.
	/// </summary>
	public Color[] colors_gloss;
	public Color current_color;
	public Color current_color_gloss;
	/// <summary>
	/// The three most recent paint choices, newest at index 0; body and rim history share this
	/// array and are reloaded whenever the paint target switches.
	/// </summary>
	public Color[] recent_colors;
	public Color[] recent_colors_gloss;
	/// <summary>
	/// True while painting the body and false for rims; it decides which PlayerPrefs keys and which
	/// Car setter are used.
	/// </summary>
	public bool body;
	public GameObject paint_menu;

	//settings
	public Slider volume_slider;
	public Slider music_slider;
	public Slider sens_slider;

	//Settings mode
	public bool SettingsMode;
	public CanvasGroup SettingsGroup;

	//Tracks mode
	public bool TracksMode;
	public GameObject TracksMenu;
	/// <summary>
	/// Each sprite's name is also shown as the track label and loaded as a scene name by GoTrack.
	/// </summary>
	public Sprite[] tracks_icon;
	public Image current_track_icon;
	/// <summary>
	/// Credit prices, parallel to tracks_icon.
	/// </summary>
	public int[] tracks_price;
	/// <summary>
	/// Set to -1 by GoTracks, so the NextTrack call that follows shows track 0.
	/// </summary>
	public int current_track;
	public Text track_price;
	public Text go_track_text;

	//Engine mode
	public bool EngineMode;
	public GameObject EngineMenu;
	public Sprite[] engines_icon;
	public Image engine_icon;
	public Text engine_price;
	public Text engine_name_text;
	public Text engine_power;
	/// <summary>
	/// Index into engines_icon and into the car's EnginePrices, EnginePowers and Engines arrays.
	/// </summary>
	public int current_engine;

	//Suspension mode
	public bool SuspensionMode;
	public GameObject SuspensionMenu;
	/// <summary>
	/// These sliders get the per-car saved values whenever SpawnCar runs.
	/// </summary>
	public Slider camber_slider;
	public Slider drop_slider;
	public Slider radius_slider;

	//Tuning Mode
	public bool TuneMode;
	public GameObject TuneMenu;
	public Slider boost_slider;
	public Slider fuel_slider;
	public Slider rev_slider;
	/// <summary>
	/// ResetDyno looks up the named children "rpm", "power", "Max_Power", "Max_Torque",
	/// "power_points" and "torque_points" under this transform.
	/// </summary>
	public Transform Graph;

	//console mode
	public bool ConsoleMode;
	public GameObject Console;
	/// <summary>
	/// Console_Ok compares this typed text with cash_code and adds credits only on an exact match.
	/// </summary>
	public string code;
	public string cash_code;

	//generic
	public AudioSource Click_Simple;
	public AudioSource Click_Buy;
	public AudioSource Click_Error;

	/// <summary>
	/// Full-screen overlay faded by FixedUpdate; while tint_active is true it goes opaque and
	/// blocks raycasts so the car swap is hidden and clicks are swallowed.
	/// </summary>
	public Image Tint;
	bool tint_active;

	/// <summary>
	/// Hint pointer shown on first launch; it is hidden the first time the player drags the camera.
	/// </summary>
	public RectTransform finger;

	//IAP gold
	public bool IAP_Gold_Mode;
	public GameObject IAP_Gold_Menu;

	void Start(){

		php_manager = FindObjectOfType<PHP_Manager> ();

		// The short date text for the current culture; it is compared as a string with the
		// "LastDay" value written by ClaimDayBonus, so the bonus menu appears at most once per
		// calendar day once claimed.
		date_now = DateTime.Today.ToString("d");

		if (PlayerPrefs.GetString ("LastDay") != date_now) {
			
			// LastBonus cycles through 0 to 3 and picks which day's button can be claimed.
			SetDayBonus (PlayerPrefs.GetInt ("LastBonus"));
		}

		canvas = GetComponent<Canvas> ();
		scale_factor = GetComponent<CanvasScaler> ().scaleFactor;

		//set camera for car preview
		CamTarget = CamTargets [0];

		//generate available paint colors
		GenerateColors ();

		// Runs once per save: it seeds 1000 credits, full volumes and ownership of tracks 0 and 1.
		if (PlayerPrefs.GetInt ("NewGame") != 1) {
			//first time game launch
			//set basic PlayerPrefs 
			PlayerPrefs.SetInt ("Cash", 1000);
			PlayerPrefs.SetFloat ("Volume", 1.0f);
			PlayerPrefs.SetFloat ("MusicVolume", 1.0f);
			PlayerPrefs.SetInt ("Track0", 1);
			PlayerPrefs.SetInt ("Track1", 1);
			finger.gameObject.SetActive (true);

			PlayerPrefs.SetInt ("NewGame", 1);
		}

		// A separate flag, so saves created before it existed also see the hint once.
		if (PlayerPrefs.GetInt ("FAQ1") != 1) {

			finger.gameObject.SetActive (true);
			PlayerPrefs.SetInt("FAQ1",1);

		}

		if (PlayerPrefs.GetInt ("NewGraphics") != 1) {
			// Applies graphics level 1 once; SetGraphicsLevel also plays a click sound.
			SetGraphicsLevel (1);
			PlayerPrefs.SetInt ("NewGraphics", 1);
		}
			volume_slider.value = PlayerPrefs.GetFloat ("Volume");
			music_slider.value = PlayerPrefs.GetFloat ("MusicVolume");
		// No default is ever written for Sensitivity, so on a fresh save PlayerPrefs returns 0
		// here.
		sens_slider.value = PlayerPrefs.GetFloat ("Sensitivity");
			AudioListener.volume = volume_slider.value;

			// The tint starts opaque; SpawnCar sets tint_active at once, so the screen stays
			// covered until the first car is placed and then fades in.
			Tint.color = new Color (Tint.color.r, Tint.color.g, Tint.color.b, 1.0f);


		//spawn garage car
		StartCoroutine(SpawnCar(PlayerPrefs.GetInt("Car")));

		//update ui
		ResetStats();

		//spawns random soundtrack that continues to play further in next scenes
		if (GameObject.FindGameObjectWithTag ("Music") == null) {
			// Spawned only when nothing tagged "Music" exists, so coming back to this scene does
			// not add a second soundtrack.
			Instantiate (music, Vector3.zero, Quaternion.identity);
		}
	
		//Player Name
		if (ObscuredPrefs.GetString ("PlayerName").Length < 3) {
			// Any name shorter than 3 characters, including the empty value on a first run, brings
			// up the name field and keeps the main menu hidden until SavePlayerName succeeds.
			player_name.gameObject.SetActive (true);
			MainMenuMode = false;

		}
	}

	/// <summary>
	/// Refreshes the car name, credit, gold and player name labels from storage; it is called after
	/// each purchase and each car spawn.
	/// </summary>
	public void ResetStats(){

		//reset ui elements
		if (car != null) {
			// Drops the last 7 characters of the instance name, which Unity ends with "(Clone)" on
			// instantiated objects; the per-car PlayerPrefs keys built from car.name keep that
			// suffix.
			car_name.text = car.name.Substring(0,car.name.Length-7);
		}
		golds = ObscuredPrefs.GetInt ("Gold");
		cash_text.text = PlayerPrefs.GetInt ("Cash").ToString ("F0") + " CR";
		player_name_text.text = ObscuredPrefs.GetString ("PlayerName");
		gold_text.text = golds.ToString ("F0") + " GLD";
	}

	public void ResetHighScores(){

		// Clears every row and hides its medal first, so rows beyond the new score count end up
		// blank.
		for (int i = 0; i < top5.childCount; i++) {

			top5.GetChild (i).GetComponent<Text> ().text = string.Empty;

			//reset medals
			if (top5.GetChild (i).childCount > 0) {
				
				top5.GetChild (i).GetChild (0).gameObject.SetActive(false);

			}

		}

		// Keeps at most five entries: 8 server scores give 5 rows and 3 scores give 3 rows.
		top5_players = new int[Mathf.Clamp(php_manager.top_scores_value.Length,0,5)];
		top5_players_names = new string[top5_players.Length];

		List<int> scores = new List<int>();


		if (php_manager.top_scores_value.Length > 0) {


			for (int j = 0; j < php_manager.top_scores_value.Length; j++) {

				scores.Add (php_manager.top_scores_value [j]);

			}

		}

		// Sorting ascending and then reversing gives descending order, for example [40, 90, 70]
		// becomes [90, 70, 40].
		scores.Sort ();
		scores.Reverse ();

		int[] sorted = scores.ToArray ();

		for (int i = 0; i < top5_players.Length; i++) {
			top5_players [i] = sorted [i];
		}

		//get names, each entry once, so that equal scores keep their own names
		bool[] named = new bool[php_manager.top_scores_value.Length];
		for (int i = 0; i < top5_players.Length; i++) {

			for (int j = 0; j < php_manager.top_scores_value.Length; j++) {

				// Takes the first unused source entry with a matching score, so two players who
				// both scored 70 fill the two 70 rows with different names.
				if (top5_players[i] == (int)php_manager.top_scores_value [j] && !named [j]) {

					top5_players_names [i] = php_manager.top_scores_name [j];
					named [j] = true;
					break;

				}

			}

		}


		//print names
		for (int i = 0; i < top5_players.Length ; i++) {

			// The row count comes from top5_players, so top5 needs at least that many children (up
			// to five).
			top5.GetChild (i).GetComponent<Text>().text = (i + 1).ToString () + ". " + top5_players_names [i] + " - " + top5_players [i].ToString ();

			//print medals
			if (top5.GetChild (i).childCount > 0) {

				top5.GetChild (i).GetChild (0).gameObject.SetActive(true);

			}

		}

	}

	public void SetVolume(float val){

	
		PlayerPrefs.SetFloat ("Volume",val);

		// Applies the slider's current value to Unity's global listener volume.
		AudioListener.volume = volume_slider.value;
	}

	public void SetMusicVolume(float val){


		// Only stores the value; nothing in this class applies it to the music.
		PlayerPrefs.SetFloat ("MusicVolume",val);
	

	}

	public void SetSensitivity(float val){


		PlayerPrefs.SetFloat ("Sensitivity",val);


	}

	public void SetPlayerName(string val){

		p_name = val;

	}

	public void SavePlayerName(){

		// The same 3-character minimum as the check in Start, so a saved name always clears that
		// check on the next launch.
		if (p_name.Length >= 3) {
			ObscuredPrefs.SetString ("PlayerName", p_name);
			player_name.gameObject.SetActive (false);
			MainMenuMode = true;
			Click_Buy.Play ();

		} else {
			Click_Error.Play ();

		}

	}

	public void SetGraphicsLevel(int level){

		// The level is stored before SetGraphics is called on the main camera's GraphicSettings
		// component.
		PlayerPrefs.SetInt ("GraphicsLevel", level);

		Camera.main.GetComponent<GraphicSettings>().SetGraphics();

		Click_Simple.Play ();

	}


	public void SetGearBox(int value){

		// Only stored here; this class never reads it back.
		PlayerPrefs.SetInt ("GearBox", value);

		Click_Simple.Play ();

	}

	public void SetSteering(int value){

		PlayerPrefs.SetInt ("ControlsMode", value);

		Click_Simple.Play ();

	}


	public void SetBoost(float value){


		// Boost, fuel ratio and rev limit are stored per car under car.name plus the setting name;
		// each setter then relabels its slider and redraws the dyno.
		PlayerPrefs.SetFloat (car.name+ "Boost", value);

		boost_slider.transform.Find ("text").GetComponent<Text> ().text = "BOOST: " + boost_slider.value.ToString ("F1") + " BAR";
		ResetDyno ();

	}


	public void SetFuelRatio(float value){

		PlayerPrefs.SetFloat (car.name+ "FuelRatio", value);

		fuel_slider.transform.Find ("text").GetComponent<Text> ().text = "FUEL RATIO: " + fuel_slider.value.ToString ("F1") + " AFR";
		ResetDyno ();
	}


	public void SetRevLimit(float value){

		PlayerPrefs.SetFloat (car.name + "RevLimit", value);

		rev_slider.transform.Find ("text").GetComponent<Text> ().text = "REV LIMIT: " + rev_slider.value.ToString ("F0") + " RPM";
		ResetDyno ();
	}


	/// <summary>
	/// Reapplies the car's current engine, then reads SHP, MaxRPM, turbo_bar and the HP curve to
	/// label the axes and place 199 points on each of the two curves.
	/// </summary>
	public void ResetDyno(){
	
		car.SetEngine(car.CurrentEngine);

		for (int i = 0; i < Graph.Find ("rpm").childCount; i++) {

			// Labels are spread evenly from 0 to MaxRPM, for example 8 labels and 7000 RPM give 0,
			// 1000, ... 7000.
			Graph.Find ("rpm").GetChild (i).GetComponent<Text> ().text = ((float)i/(float)(Graph.Find ("rpm").childCount-1) * (car.MaxRPM)).ToString("F0");

		}
			
		for (int i = 0; i < Graph.Find ("power").childCount; i++) {

			// The power axis tops out at 1.05 times SHP so the peak sits just under the top, for
			// example 5 labels and 400 HP give 0, 105, 210, 315, 420.
			Graph.Find ("power").GetChild (i).GetComponent<Text> ().text = ((float)i/(float)(Graph.Find ("power").childCount-1) * (car.SHP)*1.05f).ToString("F0");

		}

		Graph.Find ("Max_Power").GetComponent<Text> ().text = (car.SHP).ToString("F1") + "HP";
		// Torque is shown as SHP times (1.01 + turbo_bar / 5), for example 300 HP at 1.0 bar gives
		// 300 × 1.21 = 363.
		Graph.Find ("Max_Torque").GetComponent<Text> ().text = (car.SHP * (1.01f + (car.turbo_bar/5.0f))).ToString("F1") + "NM";


		//power curve
		for (int i = 1; i < 200; i++) {

				// Grows the pool by cloning child 0 until index i exists; child 0 is the template
				// and is never positioned, because i starts at 1.
				if (Graph.Find ("power_points").childCount < i+1) {
				

					GameObject point = Instantiate (Graph.Find ("power_points").GetChild (0).gameObject, Vector3.zero, Quaternion.identity) as GameObject;

					point.transform.SetParent (Graph.Find ("power_points"));

					point.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);

					point.transform.localPosition = Vector3.zero;
				}
				
			// x maps i from 1 to 199 onto 0 to 400; y samples the HP curve at (i / 200) × (MaxRPM
			// / 7000), weights it by 0.4 + i / 360 and scales by 280, then averages with the
			// sample 10 steps ahead to smooth the line; at i = 100 and 7000 RPM it samples 0.5 and
			// 0.55.
			Graph.Find ("power_points").GetChild (i).GetComponent<RectTransform> ().anchoredPosition = new Vector2 ((i /200.0f)*400.0f, Mathf.Lerp(((car.HP.Evaluate ((i / 200.0f) * (car.MaxRPM / 7000.0f))) * (0.4f + ((float)i/360.0f)))*280.0f, ((car.HP.Evaluate (((i + 10 )/ 200.0f) * (car.MaxRPM / 7000.0f))) * (0.4f + ((float)(i+10)/360.0f))) * 280.0f,0.5f));
			}
			
		//torque curve
		for (int i = 1; i < 200; i++) {

				if (Graph.Find ("torque_points").childCount < i+1) {


					GameObject point = Instantiate (Graph.Find ("torque_points").GetChild (0).gameObject, Vector3.zero, Quaternion.identity) as GameObject;

					point.transform.SetParent (Graph.Find ("torque_points"));

					point.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);

					point.transform.localPosition = Vector3.zero;

				}
				
			// The torque curve samples faster (i / 150) and divides by 0.2 + clamp(i, 100, 200) /
			// 80, which stays at 1.45 below i = 100 and rises to 2.7 at 200; the result is then
			// scaled by the same boost factor as the torque label.
			Graph.Find ("torque_points").GetChild (i).GetComponent<RectTransform> ().anchoredPosition = new Vector2 ((i /200.0f)*400.0f, Mathf.Lerp( ((car.HP.Evaluate ((i / 150.0f) * (car.MaxRPM / 7000.0f)) /(0.2f +((float)Mathf.Clamp(i,100,200)/80.0f)))*280.0f) * (1.01f+(car.turbo_bar/5.0f)), ((car.HP.Evaluate (((i +10) / 150.0f) * (car.MaxRPM / 7000.0f)) /(0.2f +((float)Mathf.Clamp(i+10,100,200)/80.0f)))* 280.0f) * (1.01f+(car.turbo_bar/5.0f)),0.5f));
			}
		

	}

	//generate paint color grid based on HSV color space
	private void GenerateColors(){

		// 242 = 2 fixed entries (black and white) + 4 saturations × 4 brightness values × 15 hues.
		colors = new Color[242];
		colors_gloss = new Color[colors.Length];

		colors [0] = Color.black;
		colors [1] = Color.white;
		colors_gloss [0] = Color.black;
		// White gets a black gloss like black does.
		colors_gloss [1] = Color.black;

		int index = 2;
		bool light_or_dark = true;

		for (int i = 1; i < 5; i++) {
			for (int j = 1; j < 5; j++) {

				for (int k = 0; k < 15; k++) {

					// Min and max are equal, so the result is fixed: hue k / 15, saturation 1 - i
					// / 5 and value 1 - j / 5, both running 0.8 down to 0.2; for example i = 1, j
					// = 1, k = 0 gives hue 0, saturation 0.8, value 0.8.
					colors [index] = UnityEngine.Random.ColorHSV ((float)k / 15.0f, (float)k/ 15.0f, 1.0f - (float)i / 5.0f, 1.0f - (float)i / 5.0f, 1.0f - (float)j / 5.0f, 1.0f - (float)j / 5.0f);

					//generate gloss map
					if (light_or_dark) {
						
						// Every other entry gets a fully saturated, full-brightness gloss at hue 1
						// - k / 15 and the rest get black; the toggle carries across rows, so with
						// 15 hues per row the pattern shifts by one on each row.
						colors_gloss [index] = UnityEngine.Random.ColorHSV (1.0f-(float)k /15.0f, 1.0f - (float)k/ 15.0f, 1.0f, 1.0f, 1.0f, 1.0f);


					} else {

						colors_gloss [index] = Color.black;
					}

					light_or_dark = !light_or_dark;
					index++;
				}

			}

		}




	}

	/// <summary>
	/// The child at num is the only enabled button, labelled CLAIM NOW; children before it read
	/// CLAIMED and children after it read WAITING; if num is at or past the child count, no button
	/// is enabled.
	/// </summary>
	void SetDayBonus(int num){

		DayBonusMenu.SetActive (true);

		for (int i = 0; i < DayBonusMenu.transform.childCount; i++) {

			if (i == num) {

				DayBonusMenu.transform.GetChild (i).Find ("button").GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = "CLAIM NOW";
				DayBonusMenu.transform.GetChild (i).Find ("button").GetComponent<UnityEngine.UI.Image> ().color = highligted_color;
				DayBonusMenu.transform.GetChild (i).Find ("button").GetComponent<UnityEngine.UI.Button> ().enabled = true;

			} else {

				DayBonusMenu.transform.GetChild (i).Find ("button").GetComponent<UnityEngine.UI.Image> ().color = disabled_color;
				DayBonusMenu.transform.GetChild (i).Find ("button").GetComponent<UnityEngine.UI.Button> ().enabled = false;
				
				if (i > num) {
					DayBonusMenu.transform.GetChild (i).Find ("button").GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = "WAITING..";

				} else {

					DayBonusMenu.transform.GetChild (i).Find ("button").GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = "CLAIMED";
				}
			}

		}

	}

	public void ClaimDayBonus(int amount){

		// amount comes from the button's event argument, so each day's reward is set in the UI.
		PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash") + amount);

		// Advances the day 0, 1, 2, 3 and then wraps from 3 back to 0.
		if (PlayerPrefs.GetInt ("LastBonus") < 3) {
			PlayerPrefs.SetInt ("LastBonus", PlayerPrefs.GetInt ("LastBonus") + 1);
		} else {

			PlayerPrefs.SetInt ("LastBonus", 0);
		}

		// Writing today's date stops Start from showing the menu again until the date changes.
		PlayerPrefs.SetString ("LastDay", date_now);

		ResetStats ();

		DayBonusMenu.SetActive (false);
	}

	IEnumerator SpawnCar(int id){


			// Raises the tint and waits 0.2 seconds before swapping, so the old car is destroyed
			// behind a covered screen; a second 0.2 second wait after setup lets the new car
			// settle before the fade out.
			tint_active = true;

		yield return new WaitForSeconds (0.2f);

		// Null on the first spawn from Start.
		if (car != null) {

			Destroy (car.gameObject);
		}


		//spawn new car
		car = Instantiate (cars[id], Spawn.transform.position, Spawn.transform.rotation).GetComponent<Car>();

		// Garage cars are display-only and cannot be driven.
		car.Driveble = false;

		// Restores this car's saved suspension values into the sliders under its per-car keys.
		camber_slider.value = PlayerPrefs.GetFloat (car.name + "Camber");
		drop_slider.value = PlayerPrefs.GetFloat (car.name + "Drop");
		radius_slider.value = PlayerPrefs.GetFloat (car.name + "Radius");

		//update ui
		ResetStats ();


		if (TuningMode) {
			// Car browsing happens in tuning mode, and NextPart and PrevPart skip ResetPrice for
			// "Car", so the price is refreshed here once the new car exists.
			ResetPrice ();
		}


		yield return new WaitForSeconds (0.2f);
				tint_active = false;

	}


	void FixedUpdate(){

		if (tint_active) {
			// Alpha closes 30% of the remaining gap each fixed step (0, 0.3, 0.51, ...) when
			// covering and 20% when uncovering, so the fade speed follows the fixed timestep.
			Tint.color = new Color (Tint.color.r, Tint.color.g, Tint.color.b, Mathf.Lerp (Tint.color.a, 1.0f, 0.3f));
			Tint.raycastTarget = true;

		} else {
			Tint.color = new Color (Tint.color.r, Tint.color.g, Tint.color.b, Mathf.Lerp (Tint.color.a, 0.0f, 0.2f));
			Tint.raycastTarget = false;
		}



		//camera movement
		if (MainMenuMode || SelectionMode) {


			// Drag input is read only in the Windows editor (mouse) and on Android (touch); on
			// other platforms move_x and move_y are not changed in this branch.
			if (Application.platform == RuntimePlatform.WindowsEditor) {

				if (!Input.GetMouseButton (0)) {
					move_x = Mathf.Lerp (move_x, 0, 0.1f);
					move_y = Mathf.Lerp (move_y, 0, 0.1f);

				} else {

					// The mouse delta is scaled by 4 and eased in at 30% per step; releasing the
					// button eases it back to 0 at 10% per step.
					move_x = Mathf.Lerp (move_x, Input.GetAxis ("Mouse X") * 4.0f, 0.3f);
					move_y = Mathf.Lerp (move_y, -Input.GetAxis ("Mouse Y") * 4.0f, 0.3f);

					if (finger.gameObject.activeSelf) {
						finger.gameObject.SetActive (false);

					}

				}

			}

			if (Application.platform == RuntimePlatform.Android) {

				if (Input.touchCount == 0) {
					move_x = Mathf.Lerp (move_x, 0,0.1f);
					move_y = Mathf.Lerp (move_y, 0, 0.1f);

				} else {

					// Touch pixel deltas are scaled by 0.15 to match the mouse feel.
					move_x = Mathf.Lerp (move_x, Input.GetTouch (0).deltaPosition.x * 0.15f, 0.3f);
					move_y = Mathf.Lerp (move_y, -Input.GetTouch (0).deltaPosition.y * 0.15f, 0.3f);

					if (finger.gameObject.activeSelf) {
						finger.gameObject.SetActive (false);

					}
				

				}

			}

		} else {

			// In other modes any remaining orbit speed bleeds off.
			move_x = Mathf.Lerp (move_x, 0.0f, 0.1f);
			move_y = Mathf.Lerp (move_y, 0.0f, 0.1f);
		}

		// Pitch is clamped to between 1 and 32 degrees while yaw adds up freely.
		CAM.rotation = Quaternion.Euler (Mathf.Clamp(CAM.eulerAngles.x + move_y,1,32), CAM.eulerAngles.y + move_x, CAM.eulerAngles.z);

		// The main camera closes 10% of its distance and rotation to CamTarget each step, so
		// switching CamTarget gives a smooth glide.
		Camera.main.transform.position = Vector3.Lerp (Camera.main.transform.position, CamTarget.position, 0.1f);
		Camera.main.transform.rotation = Quaternion.Slerp (Camera.main.transform.rotation, CamTarget.rotation, 0.1f);

		//Automatic settings

		//main menu
		if (MainMenuMode) {

			// Each group fades in at 10% per step and out at 25% (tuning fades out at 10%); below
			// alpha 0.01 it is deactivated so it stops drawing and taking input.
			MainMenuGroup.alpha = Mathf.Lerp (MainMenuGroup.alpha, 1.0f, 0.1f);
			MainMenuGroup.gameObject.SetActive (true);

			float ping = Mathf.PingPong (Time.time * 4.0f, 1.0f);
			// ping runs from 0 to 1, so the button's target height bobs between 34 and 49.
			selectionbutton.anchoredPosition = new Vector2 (selectionbutton.anchoredPosition.x, Mathf.Lerp (selectionbutton.anchoredPosition.y, 34.0f + (ping * 15.0f), 0.15f));

			Selection_Glow.color = new Color (Selection_Glow.color.r, Selection_Glow.color.g, Selection_Glow.color.b, Mathf.PingPong (Time.time * 2.0f, 0.5f));

			if (finger.gameObject.activeSelf) {

				// PingPong gives 0 to 2, so 1 minus it runs from -1 to 1 and the finger sweeps
				// from -100 to 100.
				finger.anchoredPosition = new Vector2 ((1-Mathf.PingPong (Time.time*2.2f,2.0f))*100.0f,0.0f);
			}
		} else {

			MainMenuGroup.alpha = Mathf.Lerp (MainMenuGroup.alpha, 0.0f, 0.25f);

			if (MainMenuGroup.alpha <= 0.01f) {
				MainMenuGroup.gameObject.SetActive (false);
			} else {
				MainMenuGroup.gameObject.SetActive (true);
			}

		}



		//settings mode
		if (SettingsMode) {

			SettingsGroup.alpha = Mathf.Lerp (SettingsGroup.alpha, 1.0f, 0.1f);
			SettingsGroup.gameObject.SetActive (true);

		} else {

			SettingsGroup.alpha = Mathf.Lerp (SettingsGroup.alpha, 0.0f, 0.25f);

			if (SettingsGroup.alpha <= 0.01f) {
				SettingsGroup.gameObject.SetActive (false);
			} else {
				SettingsGroup.gameObject.SetActive (true);
			}

		}

		//car selection mode
		if (SelectionMode) {

			//place tags over car parts


			for (int i = 0; i < targets.Length; i++) {

				if (targets [i].gameObject.activeInHierarchy) {
				// The pixel position from WorldToScreenPoint is multiplied by the canvas scale
				// factor.
				Vector2 SSPos = Camera.main.WorldToScreenPoint (targets [i].position);

				screen_points [i].position = SSPos * scale_factor;

				screen_points [i].GetChild (0).GetComponent<Text> ().text = targets[i].name;

					// Scale is 1 / (1.1 × distance to a point 3.2 units in front of the camera),
					// clamped to 0.3 to 1.5; a distance of 1 gives about 0.91, and the label alpha
					// uses the same value so far tags fade.
					float scale = Mathf.Clamp (1.0f / (Vector3.Distance (targets [i].position, Camera.main.transform.position + (Camera.main.transform.forward * 3.2f)) *1.1f),0.3f,1.5f);
					screen_points [i].localScale = new Vector3 (scale, scale, scale);

					screen_points [i].transform.GetChild (0).GetComponent<Text> ().color = new Color (1,1,1,scale);
				
				} else {

					// Tags for inactive targets are parked off-screen rather than hidden.
					screen_points [i].position = new Vector2 (-200, -200);
				}

			}

			//race glow
			Race_Glow.color = new Color (Race_Glow.color.r, Race_Glow.color.g, Race_Glow.color.b, Mathf.PingPong (Time.time * 2.0f, 0.5f));

			SelectionModeGroup.alpha = Mathf.Lerp (SelectionModeGroup.alpha, 1.0f, 0.1f);
			SelectionModeGroup.gameObject.SetActive (true);


		} else {

			SelectionModeGroup.alpha = Mathf.Lerp (SelectionModeGroup.alpha, 0.0f, 0.25f);

			if (SelectionModeGroup.alpha <= 0.01f) {
				SelectionModeGroup.gameObject.SetActive (false);
			} else {
				SelectionModeGroup.gameObject.SetActive (true);
			}

		}

		//tuning mode
		if (TuningMode) {

			TuningGroup.alpha = Mathf.Lerp (TuningGroup.alpha, 1.0f, 0.1f);
			TuningGroup.gameObject.SetActive (true);

		} else {

			TuningGroup.alpha = Mathf.Lerp (TuningGroup.alpha, 0.0f, 0.1f);


			if (TuningGroup.alpha <= 0.01f) {
				TuningGroup.gameObject.SetActive (false);
			} else {
				TuningGroup.gameObject.SetActive (true);
			}
				

		}

		// set submenues
		TracksMenu.SetActive(TracksMode);
		// Submenus switch on and off directly, without a fade.
		EngineMenu.SetActive(EngineMode);
		SuspensionMenu.SetActive(SuspensionMode);
		Console.SetActive(ConsoleMode);
		IAP_Gold_Menu.SetActive (IAP_Gold_Mode);
		TuneMenu.SetActive (TuneMode);





	}

	public void Open_Gold_IAP(){

		// Failed purchases also open this store; TuningMode is left as it is so GoBack can return
		// to tuning.
		MainMenuMode = false;
		IAP_Gold_Mode = true;
		Click_Simple.Play ();
	}

	public void GoCosole(){
		MainMenuMode = false;
		ConsoleMode = true;
		Click_Simple.Play ();
	}

	public void Console_SetCode(string c){

		code = c;

	}

	public void Console_Ok(){


		if (code == cash_code) {



			// Each matching submit adds 100000 credits, with no limit on how often.
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash") + 100000);

		

			ResetStats ();

			Click_Buy.Play ();
		
		} else{
			

			Click_Error.Play ();
		}
	}



	public void GoSelection(){

		//set cam
		CamTarget = CamTargets[0];

		//switch modes
		MainMenuMode = false;

		SelectionMode = true;
		Click_Simple.Play ();


	}

	public void GoSettings(){

		MainMenuMode = false;
		SettingsMode = true;

		Click_Simple.Play ();

	}

	public void SelectPart(int index){

		// An index outside CamTargets only resets the camera and clears the part, and the current
		// mode stays as it was.
		if (index < CamTargets.Length) {
			
		SelectionMode = false;
			
		TuningMode = true;

		CamTarget = CamTargets [index];
		CurrentPartName = CamTargets [index].name;
		CurrentPartIndex = index;
		// -1 makes the NextPart call below preview the first entry; for "Car" that spawns cars[0].
		CurrentIndex = -1;

		curent_part_index = index;


		if (CurrentPartName == "Paint") {

			// Paint always starts on the body with its recent colors loaded.
			LoadRecentBodyColors ();

			body = true;
			paint_menu.SetActive (true);

		} else {

			// The gold price box is hidden here; ResetPrice shows it again for variants that have
			// a price.
			price_gold_text.transform.parent.gameObject.SetActive (false);

			paint_menu.SetActive (false);

		}
			
		NextPart ();
		} else {

			CamTarget = CamTargets [0];

			CurrentPartName = string.Empty;
			CurrentPartIndex = 0;
		}
	}


	/// <summary>
	/// Shifts the history so the current color becomes newest and the oldest is dropped: saved [A,
	/// B, C] with current D becomes [D, A, B], which is then written back and redrawn.
	/// </summary>
	public void ResetRecentBodyColors(){

		for (int i = 0; i < 3; i++) {
			
			if (i > 0) {

				recent_colors [i] = new Color(PlayerPrefs.GetFloat ("RecentBodyColorR" + (i-1).ToString ()),PlayerPrefs.GetFloat ("RecentBodyColorG" + (i-1).ToString ()),PlayerPrefs.GetFloat ("RecentBodyColorB" + (i-1).ToString ()));
				recent_colors_gloss [i] = new Color(PlayerPrefs.GetFloat ("RecentBodyColorGlossR" + (i-1).ToString ()),PlayerPrefs.GetFloat ("RecentBodyColorGlossG" + (i-1).ToString ()),PlayerPrefs.GetFloat ("RecentBodyColorGlossB" + (i-1).ToString ()));

			} else {


				recent_colors [i] = current_color;
				recent_colors_gloss [i] = current_color_gloss;
			}
		}


		for (int i = 0; i < 3; i++) {

			PlayerPrefs.SetFloat ("RecentBodyColorR" + i.ToString (), recent_colors [i].r);
			PlayerPrefs.SetFloat ("RecentBodyColorG" + i.ToString (), recent_colors [i].g);
			PlayerPrefs.SetFloat ("RecentBodyColorB" + i.ToString (), recent_colors [i].b);

			PlayerPrefs.SetFloat ("RecentBodyColorGlossR" + i.ToString (), recent_colors_gloss [i].r);
			PlayerPrefs.SetFloat ("RecentBodyColorGlossG" + i.ToString (), recent_colors_gloss [i].g);
			PlayerPrefs.SetFloat ("RecentBodyColorGlossB" + i.ToString (), recent_colors_gloss [i].b);

		}

		LoadRecentBodyColors ();

	}

	/// <summary>
	/// Same shift as the body history, without gloss values.
	/// </summary>
	public void ResetRecentRimsColors(){

		for (int i = 0; i < 3; i++) {

			if (i > 0) {

				recent_colors [i] = new Color(PlayerPrefs.GetFloat ("RecentRimsColorR" + (i-1).ToString ()),PlayerPrefs.GetFloat ("RecentRimsColorG" + (i-1).ToString ()),PlayerPrefs.GetFloat ("RecentRimsColorB" + (i-1).ToString ()));

			} else {


				recent_colors [i] = current_color;
			}
		}

		for (int i = 0; i < 3; i++) {

			PlayerPrefs.SetFloat ("RecentRimsColorR" + i.ToString (), recent_colors [i].r);
			PlayerPrefs.SetFloat ("RecentRimsColorG" + i.ToString (), recent_colors [i].g);
			PlayerPrefs.SetFloat ("RecentRimsColorB" + i.ToString (), recent_colors [i].b);

		}

		LoadRecentRimsColors ();

	}

	public void LoadRecentBodyColors(){

		// Keys that were never saved read as 0, so unused slots show black.
		recent_colors = new Color[3];
		recent_colors_gloss = new Color[3];


		for (int i = 0; i < 3; i++) {




				recent_colors [i] = new Color(PlayerPrefs.GetFloat ("RecentBodyColorR" + i.ToString ()),PlayerPrefs.GetFloat ("RecentBodyColorG" + i.ToString ()),PlayerPrefs.GetFloat ("RecentBodyColorB" + i.ToString ()));
				recent_colors_gloss [i] = new Color(PlayerPrefs.GetFloat ("RecentBodyColorGlossR" + i.ToString ()),PlayerPrefs.GetFloat ("RecentBodyColorGlossG" + i.ToString ()),PlayerPrefs.GetFloat ("RecentBodyColorGlossB" + i.ToString ()));

				// Dividing a Color divides alpha too, so swatches are darker and about 77% opaque.
				paint_menu.transform.Find ("RecentColors").GetChild (i).GetComponent<Image> ().color = recent_colors [i] /1.3f;

		}


	}

	public void LoadRecentRimsColors(){

		recent_colors = new Color[3];
		recent_colors_gloss = new Color[3];


		for (int i = 0; i < 3; i++) {

			recent_colors [i] = new Color(PlayerPrefs.GetFloat ("RecentRimsColorR" + i.ToString ()),PlayerPrefs.GetFloat ("RecentRimsColorG" + i.ToString ()),PlayerPrefs.GetFloat ("RecentRimsColorB" + i.ToString ()));
			// Rims have no gloss, so black is used for every slot.
			recent_colors_gloss [i] = Color.black;
						paint_menu.transform.Find ("RecentColors").GetChild (i).GetComponent<Image> ().color = recent_colors [i] /1.3f;
		}




	}


	public void LoadFromRecentColor(int num){

		// num must be 0 to 2, matching the three history slots.
		current_color = recent_colors [num];
		current_color_gloss = recent_colors_gloss [num];



		if (body) {

			// Saved directly with no price; GoBack then reapplies the saved colors, which is how
			// this choice shows on the car.
			PlayerPrefs.SetFloat (car.name + "BodyColorR", current_color.r);
			PlayerPrefs.SetFloat (car.name + "BodyColorG", current_color.g);
			PlayerPrefs.SetFloat (car.name + "BodyColorB", current_color.b);

			PlayerPrefs.SetFloat (car.name + "BodyColorGlossR", current_color_gloss.r);
			PlayerPrefs.SetFloat (car.name + "BodyColorGlossG", current_color_gloss.g);
			PlayerPrefs.SetFloat (car.name + "BodyColorGlossB", current_color_gloss.b);

		} else {

			PlayerPrefs.SetFloat (car.name + "RimsColorR", current_color.r);
			PlayerPrefs.SetFloat (car.name + "RimsColorG", current_color.g);
			PlayerPrefs.SetFloat (car.name + "RimsColorB", current_color.b);
		}

		Click_Buy.Play ();
		GoBack ();
	}

	public void NextPart(){

		// Stops at the last of the 242 colors.
		if (CurrentPartName == "Paint" && CurrentIndex < colors.Length - 1) {

			//AutoSave
			if(CurrentIndex >-1){
				// Each step away from a color records it as the newest recent color; it is skipped
				// on the very first step from -1.
				if (body) {

					ResetRecentBodyColors ();
				} else {

					ResetRecentRimsColors ();
				}

			}

				CurrentIndex++;

				current_color = colors [CurrentIndex];
				current_color_gloss = colors_gloss [CurrentIndex];

				if (body) {
					car.SetBodyColor (current_color,current_color_gloss);
				} else {

					car.SetRimsColor (current_color);
				}
		}

		if (CurrentPartName == "Car") {

			if (CurrentIndex < cars.Length - 1) {
				CurrentIndex++;


				StartCoroutine (SpawnCar (CurrentIndex));
			}

		}

		if (CurrentPartName == "Wheel") {

			// Stops at childCount - 2, so with 6 children the indices run from 0 to 4.
			if (CurrentIndex < car.rim_asset.transform.childCount - 2) {
				CurrentIndex++;

				car.SetRim (CurrentIndex);
			}

		}

		if (CurrentPartName == "FrontBumper") {

			if (CurrentIndex < car.FrontBumpers.childCount - 1) {
				CurrentIndex++;

				car.SetFrontBumper (CurrentIndex);

			}
		}


		if (CurrentPartName == "RearBumper") {

			if (CurrentIndex < car.RearBumpers.childCount - 1) {
				CurrentIndex++;

				car.SetRearBumper (CurrentIndex);

			}
		}

		if (CurrentPartName == "SideSkirts") {

			if (CurrentIndex < car.SideSkirts.childCount - 1) {
				CurrentIndex++;

				car.SetSideSkirts (CurrentIndex);

			}
		}

		if (CurrentPartName == "Wing") {

			if (CurrentIndex < car.Wings.childCount - 1) {
				CurrentIndex++;

				car.SetWing (CurrentIndex);

			}
		}

		if (CurrentPartName == "Exhaust") {

			if (CurrentIndex < car.Exhaust.childCount - 1) {
				CurrentIndex++;

				car.SetExhaust (CurrentIndex);

			}
		}

		if (CurrentPartName == "Vinyls") {

			if (CurrentIndex < car.liveries.Length) {
				CurrentIndex++;

				car.SetDecal (CurrentIndex);

			}
		}

		// Skipped for "Car" because the new car spawns after a delay; SpawnCar calls ResetPrice
		// itself.
		if (CurrentPartName != "Car") {
			ResetPrice ();
		}

		Click_Simple.Play ();
	}

	public void PrevPart(){


		if (CurrentPartName == "Paint" && CurrentIndex > 0) {

			//AutoSave
			if(CurrentIndex >-1){
			// This branch needs CurrentIndex > 0, so the -1 check above always passes here.
			if (body) {
					
				ResetRecentBodyColors ();
			} else {

				ResetRecentRimsColors ();
			}
				
			}

				CurrentIndex--;

				current_color = colors [CurrentIndex];
				current_color_gloss = colors_gloss [CurrentIndex];

				if (body) {
					car.SetBodyColor (current_color,current_color_gloss);
				} else {

					car.SetRimsColor (current_color);
				}
		}

		if (CurrentPartName == "Car") {

			if (CurrentIndex >0) {
				CurrentIndex--;

				StartCoroutine (SpawnCar (CurrentIndex));
			}

		}

		if (CurrentPartName == "Wheel") {

			if (CurrentIndex >0 ) {
				CurrentIndex--;

				car.SetRim (CurrentIndex);
			}

		}


		if (CurrentPartName == "FrontBumper") {

			if (CurrentIndex > 0) {
				CurrentIndex--;


				car.SetFrontBumper (CurrentIndex);

			}
		}


		if (CurrentPartName == "RearBumper") {

			if (CurrentIndex > 0) {
				CurrentIndex--;

				car.SetRearBumper (CurrentIndex);

			}
		}

		if (CurrentPartName == "SideSkirts") {

			if (CurrentIndex > 0) {
				CurrentIndex--;

				car.SetSideSkirts (CurrentIndex);

			}
		}

		if (CurrentPartName == "Wing") {

			if (CurrentIndex > 0) {
				CurrentIndex--;

				car.SetWing (CurrentIndex);

			}
		}

		if (CurrentPartName == "Exhaust") {

			if (CurrentIndex >0) {
				CurrentIndex--;

				car.SetExhaust (CurrentIndex);

			}
		}

		if (CurrentPartName == "Vinyls") {

			if (CurrentIndex > 0) {
				CurrentIndex--;

				car.SetDecal (CurrentIndex);

			}
		}




		if (CurrentPartName != "Car") {
			ResetPrice ();
		}

		Click_Simple.Play ();
	}

	public void SetBodyPaint(){

		body = true;

		CurrentIndex = -1;

		// Restores both saved body and rim colors so a preview left from the other paint target
		// does not linger, then restarts browsing at colors[0].
		car.SetBodyColor (new Color(PlayerPrefs.GetFloat (car.name + "BodyColorR"),PlayerPrefs.GetFloat (car.name + "BodyColorG"),PlayerPrefs.GetFloat (car.name + "BodyColorB")), new Color(PlayerPrefs.GetFloat(car.name + "BodyColorGlossR"),PlayerPrefs.GetFloat(car.name + "BodyColorGlossG"),PlayerPrefs.GetFloat(car.name + "BodyColorGlossB")));
		car.SetRimsColor (new Color(PlayerPrefs.GetFloat (car.name + "RimsColorR"),PlayerPrefs.GetFloat (car.name + "RimsColorG"),PlayerPrefs.GetFloat (car.name + "RimsColorB")));

		LoadRecentBodyColors ();

		NextPart ();
	}

	public void SetWheelsPaint(){

		body = false;
		CurrentIndex = -1;

		// Same restore as SetBodyPaint, but switches to rims and their history.
		car.SetBodyColor (new Color(PlayerPrefs.GetFloat (car.name + "BodyColorR"),PlayerPrefs.GetFloat (car.name + "BodyColorG"),PlayerPrefs.GetFloat (car.name + "BodyColorB")), new Color(PlayerPrefs.GetFloat(car.name + "BodyColorGlossR"),PlayerPrefs.GetFloat(car.name + "BodyColorGlossG"),PlayerPrefs.GetFloat(car.name + "BodyColorGlossB")));
		car.SetRimsColor (new Color(PlayerPrefs.GetFloat (car.name + "RimsColorR"),PlayerPrefs.GetFloat (car.name + "RimsColorG"),PlayerPrefs.GetFloat (car.name + "RimsColorB")));

		LoadRecentRimsColors ();

		NextPart ();
	}

	public void InstallPart(){

		if (CurrentPartName != "Car" && CurrentPartName != "Paint") {

			// Ownership key is car.name + part name + index with no separators, for example
			// car.name + "Wing2"; index 0 costs 0 from ResetPrice, so the stock part is owned the
			// first time it is installed.
			if (PlayerPrefs.GetInt (car.name + CurrentPartName + CurrentIndex) != 1) {

				if (PlayerPrefs.GetInt ("Cash") >= price) {
					// car.name + part name holds the chosen index, which GoBack reapplies on exit.
					PlayerPrefs.SetInt (car.name + CurrentPartName, CurrentIndex);

					PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash") - price);


					PlayerPrefs.SetInt (car.name + CurrentPartName + CurrentIndex, 1);

					Click_Buy.Play ();

					ResetStats ();
					GoBack ();

				} else {

					// Not enough credits opens the gold store instead.
					Open_Gold_IAP ();

					Click_Error.Play ();
				}

			} else {


				Click_Buy.Play ();
				PlayerPrefs.SetInt (car.name + CurrentPartName, CurrentIndex);

				ResetStats ();
				GoBack ();

			}
		}


	

		if (CurrentPartName == "Car") {
			
			// Car ownership is stored under car.name alone, and "Car" stores the selected index
			// that Start spawns.
			if (PlayerPrefs.GetInt (car.name) != 1) {

				if (!car.Gold_Only) {

					if (PlayerPrefs.GetInt ("Cash") >= price) {


						PlayerPrefs.SetInt ("Car", CurrentIndex);
						PlayerPrefs.SetInt (car.name, 1);
						PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash") - price);

						Click_Buy.Play ();
						ResetStats ();
						GoBack ();

					} else {

						Open_Gold_IAP ();

						Click_Error.Play ();
					}
				} else {

					// Gold-only cars go through the gold purchase, and only while online; offline
					// the tap does nothing, not even a sound.
					if (php_manager.online) {
						
						InstallPartGOLD ();

					}
				}

			} else {
				
				Click_Buy.Play ();
				PlayerPrefs.SetInt ("Car", CurrentIndex);
				ResetStats ();
				GoBack ();

			}

		}
		

		if (CurrentPartName == "Paint") {

			if (body) {
				
				// Paint is free: the color at CurrentIndex is saved and then pushed into the
				// recent history.
				PlayerPrefs.SetFloat (car.name + "BodyColorR", colors [CurrentIndex].r);
				PlayerPrefs.SetFloat (car.name + "BodyColorG", colors [CurrentIndex].g);
				PlayerPrefs.SetFloat (car.name + "BodyColorB", colors [CurrentIndex].b);


				PlayerPrefs.SetFloat (car.name + "BodyColorGlossR", colors_gloss [CurrentIndex].r);
				PlayerPrefs.SetFloat (car.name + "BodyColorGlossG", colors_gloss [CurrentIndex].g);
				PlayerPrefs.SetFloat (car.name + "BodyColorGlossB", colors_gloss [CurrentIndex].b);

			} else {

				PlayerPrefs.SetFloat (car.name + "RimsColorR",colors [CurrentIndex].r);
				PlayerPrefs.SetFloat (car.name + "RimsColorG", colors [CurrentIndex].g);
				PlayerPrefs.SetFloat (car.name + "RimsColorB", colors [CurrentIndex].b);

			}

			if (body) {

				ResetRecentBodyColors ();
			} else {

				ResetRecentRimsColors ();
			}
			Click_Buy.Play ();
			GoBack ();
		}


	}

	public void InstallPartGOLD(){

		// Every gold purchase needs php_manager to report online; otherwise nothing happens.
		if (php_manager.online) {

			if (CurrentPartName != "Car") {

				if (PlayerPrefs.GetInt (car.name + CurrentPartName + CurrentIndex) != 1) {

					if (ObscuredPrefs.GetInt ("Gold") >= price_gold) {
						PlayerPrefs.SetInt (car.name + CurrentPartName, CurrentIndex);

						ObscuredPrefs.SetInt ("Gold", ObscuredPrefs.GetInt ("Gold") - price_gold);


						PlayerPrefs.SetInt (car.name + CurrentPartName + CurrentIndex, 1);

						// After the deduction, the new balance is sent along with the stored
						// PlayerHashName and PlayerName values.
						StartCoroutine (php_manager.SaveGolds (ObscuredPrefs.GetString ("PlayerHashName"), ObscuredPrefs.GetInt ("Gold").ToString ("F0"), ObscuredPrefs.GetString ("PlayerName")));

						Click_Buy.Play ();

						ResetStats ();
						GoBack ();

					} else {

						Open_Gold_IAP ();

						Click_Error.Play ();
					}

				} else {


					Click_Buy.Play ();
					PlayerPrefs.SetInt (car.name + CurrentPartName, CurrentIndex);

					ResetStats ();
					GoBack ();

				}
			}



			if (CurrentPartName == "Car") {

				if (PlayerPrefs.GetInt (car.name) != 1) {

					if (ObscuredPrefs.GetInt ("Gold") >= price_gold) {


						PlayerPrefs.SetInt ("Car", CurrentIndex);
						PlayerPrefs.SetInt (car.name, 1);
						ObscuredPrefs.SetInt ("Gold", ObscuredPrefs.GetInt ("Gold") - price_gold);

						StartCoroutine (php_manager.SaveGolds (ObscuredPrefs.GetString ("PlayerHashName"), ObscuredPrefs.GetInt ("Gold").ToString ("F0"), ObscuredPrefs.GetString ("PlayerName")));

						Click_Buy.Play ();

						ResetStats ();
						GoBack ();

					} else {

						Open_Gold_IAP ();

						Click_Error.Play ();
					}

				} else {


					Click_Buy.Play ();
					PlayerPrefs.SetInt ("Car", CurrentIndex);

					ResetStats ();
					GoBack ();

				}

			}

		}

}



	public void ResetPrice(){

		if (CurrentPartName != "Car" && CurrentPartName != "Paint") {

		// Credit price grows by half the base for each variant step: a base of 1000 at index 3
		// gives 1000 × 2.5 = 2500; the gold price is flat per part.
		price = (int)(part_prices[curent_part_index] * (1 + (float)CurrentIndex/2.0f));
		price_gold = part_prices_gold[curent_part_index];

		if (CurrentIndex > 0) {

				if (PlayerPrefs.GetInt (car.name + CurrentPartName + CurrentIndex) != 1) {

					price_text.text = price.ToString ("F0") + " CR";
					
						price_gold_text.text = price_gold.ToString ("F0") + " GLD";
						price_gold_text.transform.parent.gameObject.SetActive(true);
					

				} else {

					price_text.text = "OWNED";
					price_gold_text.transform.parent.gameObject.SetActive(false);

				}
		} else {
			// Index 0 is the stock part: free and labelled STOCK.
			price = 0;
			price_text.text = "STOCK";
			price_gold_text.transform.parent.gameObject.SetActive(false);
		}
	}
	else {

			if (CurrentPartName == "Car") {

				price = car.Price;
				price_gold = car.Price_Gold;

				// The car at index 0 is always shown as OWNED.
				if (CurrentIndex > 0) {

				if (PlayerPrefs.GetInt (car.name) != 1) {
						


						if (!car.Gold_Only) {

							price_text.text = price.ToString ("F0") + " CR";
						} else {
							
							// Gold-only cars show no credit price.
							price_text.text = string.Empty;

						}

					price_gold_text.text = price_gold.ToString ("F0") + " GLD";
					price_gold_text.transform.parent.gameObject.SetActive(true);

				} else {

					price_text.text = "OWNED";
						price_gold_text.transform.parent.gameObject.SetActive(false);
				}
			}

			else {

					price_text.text = "OWNED";
					price_gold_text.transform.parent.gameObject.SetActive(false);
				}

		}

			if (CurrentPartName == "Paint") {

				// Paint has no price and only shows the color index.
				price_text.text = "Color: " + CurrentIndex.ToString ();
				price_gold_text.transform.parent.gameObject.SetActive(false);

			}

	}


}

	public void GoTracks(){

		MainMenuMode = false;
		SelectionMode = false;

		TracksMode = true;

		current_track = -1;

		NextTrack ();

	}

	public void NextTrack(){


		// Stops at the last track; the click still plays.
		if (current_track < tracks_icon.Length - 1) {

			current_track++;

			// Tracks 0 and 1 are marked owned on first launch, so they show RACE.
			if (PlayerPrefs.GetInt ("Track" + current_track.ToString ()) != 1) {

				track_price.text = tracks_price [current_track].ToString ("F0") + " CR";
				go_track_text.text = "BUY";

			} else {


				track_price.text = tracks_icon [current_track].name;
				go_track_text.text = "RACE";
			}

			current_track_icon.sprite = tracks_icon [current_track];
		}


		Click_Simple.Play ();
	}

	public void PrevTrack(){


		if (current_track > 0) {

			current_track--;

			if (PlayerPrefs.GetInt ("Track" + current_track.ToString ()) != 1) {

				track_price.text = tracks_price [current_track].ToString ("F0") + " CR";

				go_track_text.text = "BUY";

			} else {


				track_price.text = tracks_icon [current_track].name;
				go_track_text.text = "RACE";
			}

			current_track_icon.sprite = tracks_icon [current_track];

		}


		Click_Simple.Play ();
	}

	public void SelectTrack(){

	
		if (PlayerPrefs.GetInt ("Track" + current_track.ToString ()) != 1) {
			
			// Buying deducts credits, marks the track owned and loads it straight away; with too
			// few credits only the error sound plays and no gold store opens.
			if (PlayerPrefs.GetInt ("Cash") >= tracks_price [current_track]) {

				PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash") - tracks_price [current_track]);
				PlayerPrefs.SetInt ("Track" + current_track.ToString (), 1);

				GoTrack (tracks_icon [current_track].name);

				Click_Buy.Play ();

			} else {

				Click_Error.Play ();

			}


		} else {

			GoTrack (tracks_icon [current_track].name);

		}





	}

	public void GoEngineMode(){

		SelectionMode = false;

		EngineMode = true;

		current_engine = -1;

		NextEngine ();

	}

	public void NextEngine(){


		if (current_engine < engines_icon.Length - 1) {

			current_engine++;

			// Per-car engine ownership uses car.name + "Engine" + index, and the selected engine
			// is stored as its name under car.name + "Engine", which GoBack passes to
			// car.SetEngine.
			if (PlayerPrefs.GetInt (car.name+ "Engine" + current_engine.ToString ()) != 1) {

				// The car's engine arrays are indexed by the same position as engines_icon, so
				// they need at least that many entries.
				engine_price.text = car.EnginePrices[current_engine].ToString ("F0") + " CR";


			} else {


				engine_price.text = "OWNED";

			}
				engine_power.text = car.EnginePowers[current_engine].ToString ("F0") + " HP";

				engine_name_text.text = car.Engines[current_engine];
				engine_icon.sprite = engines_icon [current_engine];
		}


		Click_Simple.Play ();
	}

	public void PrevEngine(){


		if (current_engine > 0) {

			current_engine--;

				if (PlayerPrefs.GetInt (car.name+ "Engine" + current_engine.ToString ()) != 1) {

					engine_price.text = car.EnginePrices[current_engine].ToString ("F0") + " CR";

			} else {


				engine_price.text = "OWNED";

			}
				engine_power.text = car.EnginePowers[current_engine].ToString ("F0") + " HP";

				engine_name_text.text = car.Engines[current_engine];
				engine_icon.sprite = engines_icon [current_engine];


		}


		Click_Simple.Play ();
	}

	public void SelectEngine(){


		// if I haven't bought that engine
		if (PlayerPrefs.GetInt (car.name+ "Engine" + current_engine.ToString ()) != 1) {

			//try to buy one if enough cash
			if (PlayerPrefs.GetInt ("Cash") >= car.EnginePrices[current_engine]) {

				PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash") - car.EnginePrices [current_engine]);
				PlayerPrefs.SetInt (car.name+ "Engine" + current_engine.ToString (), 1);

				PlayerPrefs.SetString (car.name+ "Engine", car.Engines [current_engine]);

				Click_Buy.Play ();

				ResetStats();
				GoBack ();

			} else {

				Click_Error.Play ();

			}


		} else {

			Click_Buy.Play ();

				PlayerPrefs.SetString (car.name+ "Engine", car.Engines[current_engine]);

				ResetStats();
				GoBack ();

		
		}





	}

	public void GoSuspensionMode(){
		

		// The sliders already hold the saved values from SpawnCar; SetCamber, SetDrop and
		// SetRadius apply each edit live and save it at once.
		SuspensionMode = true;
		MainMenuMode = false;


		Click_Simple.Play ();

	}

	public void GoTune(){


		TuneMode = true;
		MainMenuMode = false;




		// Loads this car's saved tune values into the sliders and labels, then draws the dyno.
		boost_slider.value = PlayerPrefs.GetFloat (car.name + "Boost");

		boost_slider.transform.Find ("text").GetComponent<Text> ().text = "BOOST: " + boost_slider.value.ToString ("F1") + " BAR";

		fuel_slider.value = PlayerPrefs.GetFloat (car.name + "FuelRatio");

		fuel_slider.transform.Find ("text").GetComponent<Text> ().text = "FUEL RATIO: " + fuel_slider.value.ToString ("F1") + " AFR";

		rev_slider.value = PlayerPrefs.GetFloat (car.name + "RevLimit");

		rev_slider.transform.Find ("text").GetComponent<Text> ().text = "REV LIMIT: " + rev_slider.value.ToString ("F0") + " RPM";

		ResetDyno ();



		Click_Simple.Play ();

	}

	public void SetCamber(float v){

		// Applied to the car and saved immediately, so leaving the menu keeps the change.
		car.SetCamber (v);

		PlayerPrefs.SetFloat (car.name + "Camber", v);

	}

	public void SetDrop(float v){

		car.SetDrop (v);
		PlayerPrefs.SetFloat (car.name + "Drop", v);

	}

	public void SetRadius(float v){

		car.SetRadius (v);
		PlayerPrefs.SetFloat (car.name + "Radius", v);

	}


	/// <summary>
	/// Each mode flag is checked in turn rather than as else-if, so one call can unwind several
	/// flags; the tracks and engine menus return to selection, the others to the main menu.
	/// </summary>
	public void GoBack(){

		//From selection mode go to main menu
		if (SelectionMode) {

			//set cam target back to main menu
			CamTarget = CamTargets [0];

			MainMenuMode = true;
			SelectionMode = false;

		}

		if (TuneMode) {

			MainMenuMode = true;
			TuneMode = false;

		}



		if (SettingsMode) {

			MainMenuMode = true;
			SettingsMode = false;

		}

		if (ConsoleMode) {

			MainMenuMode = true;
			ConsoleMode = false;

		}

		//Returning from suspension mode
		if (SuspensionMode) {

			//reset car suspension
			car.SetDrop (PlayerPrefs.GetFloat (car.name + "Drop"));
			car.SetCamber (PlayerPrefs.GetFloat (car.name + "Camber"));
			car.SetRadius (PlayerPrefs.GetFloat (car.name + "Radius"));
				
			MainMenuMode = true;
			SuspensionMode = false;

		}

		if (TracksMode) {

			SelectionMode = true;
			TracksMode = false;

		}

		if (EngineMode) {

			SelectionMode = true;
			EngineMode = false;

		}

		//Exiting from tuning mode
		if (!IAP_Gold_Mode) {

		// Skipped while the gold store is open, so closing the store keeps the current tuning
		// preview; otherwise every saved part, engine and color is reapplied, discarding previews.
		if (TuningMode) {

			//reset all car parts
			car.SetRim (PlayerPrefs.GetInt (car.name + "Wheel"));
			car.SetFrontBumper (PlayerPrefs.GetInt (car.name + "FrontBumper"));
			car.SetRearBumper (PlayerPrefs.GetInt (car.name + "RearBumper"));
			car.SetSideSkirts (PlayerPrefs.GetInt (car.name + "SideSkirts"));
			car.SetWing (PlayerPrefs.GetInt (car.name + "Wing"));
			car.SetExhaust (PlayerPrefs.GetInt (car.name + "Exhaust"));
			car.SetEngine (PlayerPrefs.GetString (car.name+ "Engine"));
			car.SetDecal (PlayerPrefs.GetInt (car.name + "Vinyls"));
			car.SetBodyColor (new Color(PlayerPrefs.GetFloat (car.name + "BodyColorR"),PlayerPrefs.GetFloat (car.name + "BodyColorG"),PlayerPrefs.GetFloat (car.name + "BodyColorB")),new Color(PlayerPrefs.GetFloat (car.name + "BodyColorGlossR"),PlayerPrefs.GetFloat (car.name + "BodyColorGlossG"),PlayerPrefs.GetFloat (car.name + "BodyColorGlossB")));
			car.SetRimsColor (new Color(PlayerPrefs.GetFloat (car.name + "RimsColorR"),PlayerPrefs.GetFloat (car.name + "RimsColorG"),PlayerPrefs.GetFloat (car.name + "RimsColorB")));


			TuningMode = false;
			SelectionMode = true;

			//reset back to stock car if car part was selected
			if (CurrentPartName == "Car") {

				// A car that was only previewed is replaced with the saved one.
				StartCoroutine(SpawnCar(PlayerPrefs.GetInt("Car")));
				}

				CurrentPartName = string.Empty;
			CurrentPartIndex = 0;
			CamTarget = CamTargets [0];
		}
		}

		if (IAP_Gold_Mode) {

			// The store returns to the main menu unless it was opened from tuning, in which case
			// only the store closes.
			if (!TuningMode) {
				
				MainMenuMode = true;
				IAP_Gold_Mode = false;
			
			} else {
			
				IAP_Gold_Mode = false;
			}
		}

		Click_Simple.Play ();
	}

	public void GoTrack(string name){

		Click_Simple.Play ();

		// name is a scene name taken from a track sprite.
		Application.LoadLevel (name);

	}

	public void ChangeSong(){

		Click_Simple.Play ();
		// Uses whichever random_song instance is found in the scene.
		FindObjectOfType<random_song> ().NextTrack ();

	}

	public void Exit(){

		Click_Simple.Play ();
		Application.Quit ();
	}





	//get invert of color
	Color InvertColor (Color color)
	{
		// Each channel is mirrored and alpha defaults to 1, for example (0.2, 0.5, 1) becomes
		// (0.8, 0.5, 0).
		return new Color (1.0f - color.r, 1.0f - color.g, 1.0f - color.b);
	}


}
