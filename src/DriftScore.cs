/*
 * Scores drifts and drives the scoring HUD. While drifting is true, each step adds angle-based
 * points times the combo, raises the combo and picks a bonus message. When drifting stops, a
 * three-second grace timer runs down, then the pending score is banked once into totals, cash and
 * the high score. In event mode the points depend on distance to the bot, and the timer is not
 * decremented.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DriftScore : MonoBehaviour
{
	public PHP_Manager php_manager;
	public int[] top5_players;
	public string[] top5_players_names;
	public Transform top5;
	public bool event_mode;

	public Car car, bot;
	public achievements Achievement;
	public int all_score, all_cash, temp_score;
	public int combo;
	private float timer, combo_timer, drift_timer;
	private float bonus_a;
	public bool drifting;
	private bool score_got;
	public CanvasGroup scoring;
	public Text now_score_text, combo_text, bonus_text, cash_text;
	public RectTransform circle0, circle1, car_angle;
	public Text angle_text;
	private Vector2 bonus_start_pos;
	
	void Start () 
	{
		php_manager = FindObjectOfType<PHP_Manager>();
		event_mode = FindObjectOfType<Spawn>().event_mode;
		car = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();
		combo = 1;
		bonus_start_pos = bonus_text.GetComponent<RectTransform>().anchoredPosition;

		if (!event_mode)
			cash_text.text = "Cash Earned: " + all_cash.ToString("F0") + "$";
		else
			cash_text.text = string.Empty;
		now_score_text.text = temp_score.ToString ();
		combo_text.text = "x" + combo.ToString ();

	}

	public void ResetTop5()
	{
		for (int i = 0; i < top5.childCount; i++)
		{
			top5.GetChild(i).GetComponent<Text>().text = string.Empty;
			if (top5.GetChild(i).childCount > 0)
			top5.GetChild(i).GetChild(0).gameObject.SetActive(false);
		}

		// At most five rows are filled. With fewer server scores the array is shorter, and the
		// extra rows stay blank from the clearing loop above.
		top5_players = new int [Mathf.Clamp(php_manager.top_scores_value.Length, 0,5)];
		top5_players_names = new string [top5_players.Length];
		
		List<int> scores = new List<int>();
		if (php_manager.top_scores_value.Length > 0)
			for (int i = 0; i < php_manager.top_scores_value.Length; i++)
				scores.Add(php_manager.top_scores_value[i]);

		scores.Sort();
		scores.Reverse ();
		int[] sorted = scores.ToArray();

		for (int i = 0; i < top5_players.Length; i++)
		{
			top5_players[i] = sorted[i];
		}

		// named stops two equal scores from taking the same player's name: scores {500, 500} from
		// A and B give A, then B.
		bool[] named = new bool[php_manager.top_scores_value.Length];
		for (int i = 0; i < top5_players.Length; i++)
		{
			for (int d = 0; d < php_manager.top_scores_value.Length; d++)
			{
				if (top5_players[i] == (int)php_manager.top_scores_value[d] && !named[d])
				{
					top5_players_names[i] = php_manager.top_scores_name[d];
					named[d] = true;
					break;
				}
			}
		}
		
		for (int i = 0; i < top5_players.Length; i++)
		{
			top5.GetChild(i).GetComponent<Text>().text = (i + 1).ToString() + ". " + top5_players_names[i] + " - " + top5_players[i].ToString();
			if (top5.GetChild(i).childCount > 0)
			top5.GetChild(i).GetChild(0).gameObject.SetActive(true);
		}
	}

	void SetBonus(string info)
	{
		bonus_text.text = info;
		// bonus_a is the label alpha and drops by 0.015 per step, so starting at 2 it reaches 1
		// after about 67 steps and 0 after about 133.
		bonus_a = 2;
	}
	
	void FixedUpdate ()
	{
		circle0.Rotate(0,0,3);
		circle1.Rotate(0,0,-2);

		if (bonus_a > 0)
			bonus_a -= 0.015f;

		bonus_text.color = new Color(bonus_text.color.r, bonus_text.color.g, bonus_text.color.b, bonus_a);
		
		bonus_text.GetComponent<RectTransform> ().anchoredPosition = Vector2.Lerp (bonus_text.GetComponent<RectTransform> ().anchoredPosition, bonus_start_pos, 0.1f);
		
		car_angle.localEulerAngles = new Vector3(0,0, 90 + (car.drift_angle));
		angle_text.text =  Mathf.Abs(car.drift_angle).ToString("F0") + "'";
		
		if (!drifting)
		{	
			drift_timer = 0;
			
			if (timer > 0)
			{
				if (!event_mode)
					timer -= 0.02f ;
			}
			else
			{
				// score_got limits banking to once per drift chain; resuming a drift clears it.
				if (!score_got)
				{
					all_score += temp_score;

					if (temp_score > ObscuredPrefs.GetInt ("HighScore")) 
					{
						ObscuredPrefs.SetInt ("HighScore", temp_score);
						StartCoroutine (FindObjectOfType<PHP_Manager>() .SaveHighScore (ObscuredPrefs.GetString ("PlayerName"), ObscuredPrefs.GetInt ("HighScore").ToString ()));                
					}
					
					// Integer division: 1,249 points earn 24 cash.
					PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash") + (temp_score/50));
					all_cash += temp_score / 50;
					cash_text.text = "Cash Earned: " + all_cash.ToString("F0") + "$";
					PlayerPrefs.SetInt ("LastRacePrize", all_cash);
					
					temp_score = 0;
					combo = 1;
					score_got = true;
				}
			}
		}
		else  
		{
			score_got = false;
			timer = 3;
			drift_timer += 0.02f;
			// Outside event mode a step adds floor(6 * |angle| / 90) times combo. At 45 degrees
			// and combo 2 that is 3 * 2 = 6; angles under 15 degrees add nothing.
			if (!event_mode)
				temp_score += (int)(6 * (Mathf.Abs(car.drift_angle)/90)) * combo;
			else
			{
				// Within 30 units the score is scaled by 6 / (1 + distance). At distance 5, a 90
				// degree drift at combo 1 adds 5.
				if (Vector3.Distance(car.transform.position, bot.transform.position) <= 30)
					temp_score += (int)((((5 * (Mathf.Abs(car.drift_angle)/90)) * combo) * (6/(1 + Vector3.Distance(car.transform.position, bot.transform.position)))));
				
				if (Vector3.Distance(car.transform.position, bot.transform.position) < 8)
					temp_score += 40;
			}
			
			// The combo rises by one after about six seconds of drifting at 0.02 per step.
			if (combo_timer < 6)
				combo_timer += 0.02f;
			else
			{
				combo ++;
				combo_timer = 0;
			}
			
			now_score_text.text = temp_score.ToString ();
			
			combo_text.text = "x" + combo.ToString();
			
			// The checks run in rising order and the last match wins, so combo 12 shows "GREAT
			// DRIFT!".
			if (combo >= 1)
				SetBonus("DRIFT!");
			
			if (combo >= 2)
				SetBonus("COMBO DRIFT!");
			
			if (combo >= 5)
				SetBonus("NICE DRIFT!");
			
			if (combo >= 10)
				SetBonus("GREAT DRIFT!");
			
			if (combo >= 15)
				SetBonus("AWESOME DRIFT!!");
			
			if (combo >= 20)
				SetBonus("INSANE DRIFT!!");
			
			if (combo >= 30)
				SetBonus("LEGENDARY DRIFT!!!");
			
			if (combo >= 40)
				SetBonus("UNREAL DRIFT!!!!");
			
			if (event_mode && bot)
			{
				if (Vector3.Distance(car.transform.position, bot.transform.position) < 8)
					SetBonus("TWIN DRIFT!!!");
				else if (Vector3.Distance(car.transform.position, bot.transform.position) <= 25)
					SetBonus("GET CLOSER!");
				
				if (Vector3.Distance(car.transform.position, bot.transform.position) > 25)
				SetBonus("VERY SLOW!");
			}
		}
		// Outside event mode the panel fades with the grace timer: fully visible at 3, hidden at
		// 0.
		if (event_mode)
			scoring.alpha = 1;
		else
			scoring.alpha = Mathf.Lerp(scoring.alpha, timer / 3, 0.15f);

		// This runs whether or not the player is drifting, so distance messages also appear
		// between drifts.
		if (event_mode && bot && Vector3.Distance(car.transform.position, bot.transform.position) > 8)
		{
			if (Vector3.Distance(car.transform.position, bot.transform.position) <= 25)
				SetBonus("GET CLOSER!");
			
			if (Vector3.Distance(car.transform.position, bot.transform.position) > 25)
				SetBonus("VERY SLOW!");
		}
	}
}
