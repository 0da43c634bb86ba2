/*
 * Pulses its own scale and switches its label between two offers whenever its timer of 1.5 runs
 * down by 0.02 per step, every 75 fixed steps. ShowAd adds 500 to Cash, shows an ad, refreshes the
 * bank label and hides this button.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchVideo : MonoBehaviour 
{
	public Ads ads_manager;
	public Text Bank;

	public Text text;
	private float bounce;
	private float timer = 1.5f;

	void Start()
	{
		text.text = "GET\n500$";
	}

	void FixedUpdate()
	{
		bounce = Mathf.PingPong(Time.time / 2f, .1f);
		transform.localScale = new Vector3(1 + bounce, 1 + bounce, 1);

		if(timer > 0)
		{
			timer -= 0.02f;
		}
		else
		{
			if(text.text == "WATCH\nVIDEO")
			{
				text.text = "GET\n500$";
			}
			else
			{
				text.text = "WATCH\nVIDEO";
			}
			timer = 1.5f;
		}
	}

	public void ShowAd()
	{
		PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash") + 500);
		ads_manager.ShowAd();	
		Bank.text = PlayerPrefs.GetInt("Cash").ToString() + "$";
		gameObject.SetActive(false);
	}
}
