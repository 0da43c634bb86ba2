/*
 * Counts left mouse clicks or taps, shows the count and hides the title once the score is
 * positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class clicker : MonoBehaviour 
{
	public int my_score;

	public Text game_name;
	public Text score_text;

	void Start()
	{
		score_text.text = my_score.ToString();
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			my_score ++;
			score_text.text = my_score.ToString();
			if(my_score > 0)
			{
				game_name.gameObject.SetActive(false);
			}
		}
	}
}
