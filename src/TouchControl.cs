/*
 * Connects on-screen UI to the player's Car: button handlers set throttle, brake, e-brake and
 * steering values or start shift coroutines, and the pause and menu buttons toggle the pause panel
 * or leave the scene. Start finds the car tagged Player and shows the control set and gearbox
 * buttons chosen in PlayerPrefs. In event mode it then runs a countdown that starts the player and
 * then each Bot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TouchControl : MonoBehaviour 
{
	public Car car;
	public CamManager cam_manager;

	public bool Pause;
	public GameObject PauseMenu;

	public GameObject Tilt_Controls;
	public GameObject Arrows_Controls;

	public GameObject gearbox1;
	public GameObject gearbox2;

	public Text StartTimer;
	public float pulse;

	void Start () 
	{
		car = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();	

		Tilt_Controls.SetActive(PlayerPrefs.GetInt("ControlsMode") == 1);
		Arrows_Controls.SetActive(PlayerPrefs.GetInt("ControlsMode") == 0);
		gearbox1.SetActive(PlayerPrefs.GetInt("GearBox") == 1);
		gearbox2.SetActive(PlayerPrefs.GetInt("GearBox") == 1);

		if(FindObjectOfType<Spawn>().event_mode)
		{
			StartCoroutine(StartRace());
		}
	}

	public IEnumerator StartRace()
	{
		StartTimer.transform.parent.gameObject.SetActive(true);
		StartTimer.text = "Get Ready!";
		pulse = 1;
		yield return new WaitForSeconds(1);
		StartTimer.text = "3";
		pulse = 1;
		yield return new WaitForSeconds(1);
		StartTimer.text = "2";
		pulse = 1;
		yield return new WaitForSeconds(1);
		StartTimer.text = "1";
		pulse = 1;
		yield return new WaitForSeconds(1);
		StartTimer.text = "Go!";
		pulse = 1;
		car.Started = true;

		// Bots start one by one with random 0.3–1 s gaps, and each later bot's soft_start is
		// lowered by i times 0.1–0.4, so bot 0 loses nothing.
		for(int i = 0;i < GameObject.FindGameObjectsWithTag("Bot").Length;i ++)
		{
			GameObject.FindGameObjectsWithTag("Bot")[i].GetComponent<Car>().Started = true;
			GameObject.FindGameObjectsWithTag("Bot")[i].GetComponent<Car>().soft_start -= i * Random.Range(0.1f,0.4f);
			yield return new WaitForSeconds(Random.Range(0.3f,1f));
		}

		yield return new WaitForSeconds(1f);
		StartTimer.text = string.Empty;
		StartTimer.transform.parent.gameObject.SetActive(false);
	}

	public void SetThrottle(int v)
	{
		car.ThrottleValue = v;
	}

	public void SetBrake(int v)
	{
		car.BrakeValue = v;
	}

	public void SetEbrake(int v)
	{
		car.EBrakeValue = v;
	}

	public void SetAxis(int v)
	{
		car.SteerValue = v;
	}

	public void ShiftUp()
	{
		StartCoroutine(car.ShiftUp());
	}

	public void ShiftDown()
	{
		StartCoroutine(car.ShiftDown());
	}

	public void ChangeView()
	{
		cam_manager.ChangeView();
	}

	public void SetPause()
	{
		Pause = !Pause;
		PauseMenu.SetActive(Pause);
	}

	public void BackToMenu()
	{
		if(PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}
		Application.LoadLevel("menu");
	}

	void FixedUpdate()
	{
		// Until the car is started, clutch and e-brake are forced to 1 every step, overriding
		// input.
		if(!car.Started)
		{
			car.ClutchValue = 1;
			car.EBrakeValue = 1;
		}

		// pulse is set to 1 at each countdown step and loses 3% per step, fading the timer's alpha
		// and shifting its colour.
		pulse = Mathf.Lerp(pulse,0,0.03f);
		StartTimer.color = new Color(1,pulse,0.5f + (pulse /2),pulse);
	}
}
