/*
 * Runs a two-car race. Awake spawns the player and a bot from the same prefab at different spawn
 * points, holds both in wait mode and starts a 3-2-1 countdown that releases them. FixedUpdate
 * watches the player's z against the finish; when the player crosses it, whichever car is further
 * along z decides win or loss. Both cars are then held braked and the menu loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Race : MonoBehaviour 
{
	public GameObject CarPrefab;
	public AudioSource horn_sound;
	public Transform[] spawns;

	public GameObject player;
	public GameObject bot;
	public Text status;
	public bool Finished;
	public Transform finish;

	public bool Win;

	void Awake () 
	{
		// The bot takes spawn 1 if the player drew 0, else spawn 0, so spawns needs at least two
		// entries, and the bot only ever uses 0 or 1.
		int player_spawn = Random.Range(0,spawns.Length);

		int bot_spawn = 0;
		if(player_spawn == 0)
		{
			bot_spawn = 1;
		}
		else
		{
			bot_spawn = 0;
		}

		player = Instantiate(CarPrefab,spawns[player_spawn].position,spawns[player_spawn].rotation) as GameObject;
		bot = Instantiate(CarPrefab,spawns[bot_spawn].position,spawns[bot_spawn].rotation) as GameObject;

		player.GetComponent<Car>().WaitMode = true;
		bot.GetComponent<Car>().WaitMode = true;
		bot.GetComponent<Car>().AI = true;

		StartCoroutine(player.GetComponent<Car>().ShiftUp());
		StartCoroutine(bot.GetComponent<Car>().ShiftUp());

		bot.tag = "Bot";
		// The bot's own camera is turned off so only the player's view renders.
		bot.GetComponent<Car>().Cam.gameObject.SetActive(false);

		// Bot power is player power plus 1–2% of the last race prize, minus 5; e.g. prize 1000 and
		// factor 1.5 give +15, net +10.
		bot.GetComponent<Car>().SHP = player.GetComponent<Car>().SHP + (int)(Random.Range(1f,2f) * (PlayerPrefs.GetInt("LastRacePrize") /100f));
		bot.GetComponent<Car>().SHP -= 5;
		StartCoroutine(StartRace());
	}

	public IEnumerator StartRace()
	{
		status.text = "3";
		yield return new WaitForSeconds(1);
		horn_sound.Play();
		status.text = "2";
		yield return new WaitForSeconds(1);
		horn_sound.Play();
		status.text = "1";
		yield return new WaitForSeconds(1);
		horn_sound.Play();
		status.text = "Go!";
		yield return new WaitForSeconds(0.4f);
		player.GetComponent<Car>().WaitMode = false;
		bot.GetComponent<Car>().WaitMode = false;
		StartCoroutine(player.GetComponent<Car>().ShiftUp());
		bot.GetComponent<Car>().gear = 1;
		bot.GetComponent<Car>().EBrakeValue = 0;
		player.GetComponent<Car>().EBrakeValue = 0;
		yield return new WaitForSeconds(1.2f);
		status.text = string.Empty;
	}

	public IEnumerator WinRace()
	{
		status.text = "You Win!";
		yield return new WaitForSeconds(1f);
		status.text = "+" +PlayerPrefs.GetInt("LastRacePrize")+ "$";
		yield return new WaitForSeconds(2f);
		Application.LoadLevelAsync("menu");
	}

	public IEnumerator LoseRace()
	{
		status.text = "You Lose!";
		yield return new WaitForSeconds(2f);
		Application.LoadLevelAsync("menu");
	}

	void FixedUpdate()
	{
		if(!Finished)
		{
			if(player.transform.position.z >= finish.position.z)
			{
				if(player.transform.position.z > bot.transform.position.z)
				{
					Win = true;
					// The prize goes to Cash only on a win, and Finished stops it being paid
					// again.
					PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash") + PlayerPrefs.GetInt("LastRacePrize"));
					StartCoroutine(WinRace());
				}
				else
				{
					StartCoroutine(LoseRace());
				}
				player.GetComponent<Car>().WaitMode = true;
				bot.GetComponent<Car>().WaitMode = true;
				Finished = true;
			}
		}
		else
		{
			// After the finish, full brake and zero throttle are forced every step, overriding any
			// input.
			player.GetComponent<Car>().BrakeValue = 1;
			bot.GetComponent<Car>().BrakeValue = 1;
			
			player.GetComponent<Car>().ThrottleValue = 0;
			bot.GetComponent<Car>().ThrottleValue = 0;
		}
	}
}
