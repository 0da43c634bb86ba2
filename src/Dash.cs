/*
 * Updates the dashboard from the player's Car every physics step: speed, throttle band, a smoothed
 * rev needle, gear, boost gauge and a race timer that only counts while Started is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dash : MonoBehaviour
{
	public Car car;
	public Text speed, power, gear;
	public RectTransform power_band, rpm_arrow, boost_bar;
	public float max_boost, rpm, bounce;
	public Text totaltime_text;
	public float totaltime_min, totaltime_sec, totaltime_milisec;
	public bool Started;

	void Start ()
	{
		car = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();
		max_boost = car.turbo_bar;
	}

	void FixedUpdate ()
	{
		speed.text = (car.Speed * 1.4f).ToString("F0");
		power_band.sizeDelta = new Vector2(power_band.sizeDelta.x, Mathf.Lerp(power_band.sizeDelta.y, 2 + car.ThrottleValue * 29,0.15f));
		rpm = Mathf.Lerp (rpm, car.RevEngineSound.pitch, 0.15f);
		// The needle turns 170 degrees per unit of engine pitch from a base of 114, so pitch 1
		// points at -56 degrees.
		rpm_arrow.localEulerAngles = new Vector3 (0,0, 114 - rpm * 170);
		if (car.gear > 0)
			gear.text = car.gear.ToString ();
		else if (car.gear < 0)
			gear.text = "R";
		else
			gear.text = "N";

		max_boost = car.turbo_bar;
		float turbo = Mathf.Clamp(car.TurboSound.volume * 3,0f,1f);
			boost_bar.localEulerAngles = new Vector3 (0,0, Mathf.Lerp(boost_bar.localEulerAngles.z, 270 - Mathf.Clamp(turbo / (1 + (car.turbo_bar/3)), 0, car.turbo_bar / 2) * 270 - 90 * car.ThrottleValue,0.3f));

		if (Started)
		{
			// Adding 0.02 per step assumes the default fixed timestep. At 1 a second is added, and
			// seconds after 59 roll over into minutes.
			if (totaltime_milisec < 1)
				totaltime_milisec += 0.02f;
			else
			{
				if (totaltime_sec < 59)
					totaltime_sec ++;
				else
				{
					totaltime_min ++;
					totaltime_sec = 0;
				}

				totaltime_milisec = 0;
			}
		}
		// Padding is built by hand: a leading zero goes before seconds only when they are 9 or
		// less.
		if (totaltime_sec > 9)
		{
			totaltime_text.text = totaltime_min.ToString("00") + ":" + totaltime_sec.ToString("F0") + ":" + Mathf.Min(totaltime_milisec*100, 99).ToString("00");
		}
		else if (totaltime_min > 9)
		{
			totaltime_text.text = totaltime_min.ToString("F0") + ":0" + totaltime_sec.ToString("F0") + ":" + Mathf.Min(totaltime_milisec*100, 99).ToString("00");
		}						
		else
			totaltime_text.text = "0" + totaltime_min.ToString("F0") + ":0" + totaltime_sec.ToString("F0") + ":" + Mathf.Min(totaltime_milisec*100, 99).ToString("00");


	}

}
