using UnityEngine;
using UnityEngine.UI;

public class WatchVideoButton : MonoBehaviour 
{
	public Text text;
	private float timer;
	private bool combine;

	void FixedUpdate()
	{
		if(timer > 0)
		{
			timer -= 0.02f;
		}
		else
		{
			timer = 2f;
			combine = !combine;

			if(combine)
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
