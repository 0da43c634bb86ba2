/*
 * ShowNow finds an achievement by name in parallel arrays, shows its icon, name and prize, adds
 * the prize to Cash and sets a 5-unit timer. FixedUpdate counts it down and fades the panel's
 * CanvasGroup out over the last unit. An unknown name changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class achievements : MonoBehaviour 
{
	public Sprite[] icons;
	public string[] names;
	public int[] prizes;

	public Image ico;

	public Text name_text;
	public Text prize_text;
	public float timer;

	public void ShowNow(string name)
	{
		for(int i = 0; i <  names.Length;i ++)
		{
			if(name == names[i])
			{
				ico.sprite = icons[i];
				name_text.text = name + "!";
				prize_text.text = "+"+ prizes[i].ToString()+ "$";
				PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash")+prizes[i]);
				timer = 5;
			}
		}
	}

	void FixedUpdate()
	{
		if(timer > 0)
		{
			timer -= 0.02f;
			GetComponent<CanvasGroup>().alpha = Mathf.Clamp(timer,0,1);
		}
	}
}
