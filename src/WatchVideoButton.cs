/*
 * Switches its label between two texts whenever its timer of 2 runs down by 0.02 per step, every
 * 100 fixed steps, and pulses its scale between 1 and 1.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchVideoButton : MonoBehaviour 
{
	public Text text;
	private float timer;
	private bool watch_video_shown;

	void FixedUpdate()
	{
		if(timer > 0)
		{
			timer -= 0.02f;
		}
		else
		{
			timer = 2f;
			watch_video_shown = !watch_video_shown;

			if(watch_video_shown)
			{
				text.text = "WATCH VIDEO";
			}
			else
			{
				text.text = "GET FREE 500$";
			}
		}

		transform.localScale = new Vector3(1 + Mathf.PingPong(Time.time*0.5f, .1f), 1+  Mathf.PingPong(Time.time * 0.5f, .1f), 1);
	}
}
