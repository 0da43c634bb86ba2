/*
 * Runs a timed checkpoint game. The player's first touch starts it; each later touch adds reward
 * to Cash and shows it fading over 3 units. Every touch moves the checkpoint to a random x and z
 * within the radii and resets the timer to 14. When the timer runs out, the labels clear and the
 * checkpoint destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class checkpoint_game1 : MonoBehaviour 
{
	public int reward;
	public float timer;
	public int radiusX;
	public int radiusY;
	public bool GameStarted;

	float text_timer;

	public Text UI_Timer;
	public Text UI_Reward;

	void FixedUpdate()
	{
		if(GameStarted)
		{
			if(timer >= 0)
			{
				timer -= 0.02f;
				UI_Timer.text = timer.ToString("F2");
			}
			else
			{
				UI_Timer.text = string.Empty;
				UI_Reward.text = string.Empty;
				Destroy(gameObject);
				GameStarted = false;
			}

			if(text_timer >= 0)
			{
				text_timer -=0.02f;
				UI_Reward.color = new Color(UI_Reward.color.r,UI_Reward.color.g,UI_Reward.color.b,Mathf.Clamp(text_timer,0,1));
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.CompareTag("Player"))
		{
			if(GameStarted)
			{
				PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash") + reward);
				text_timer = 3;
				UI_Reward.text = "+" + reward.ToString("F0") + "$";
			}
			transform.position = new Vector3(Random.Range(-radiusX,radiusX),transform.position.y,Random.Range(-radiusY,radiusY));
			GameStarted = true;
			timer = 14f;
		}
	}
}
