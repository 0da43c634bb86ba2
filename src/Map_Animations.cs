/*
 * Scrolls the arrows_1 material's texture horizontally by 0.02 per physics step.
 */
using UnityEngine;

public class Map_Animations : MonoBehaviour
{
	float timer;
	public Material arrows_1;

	void FixedUpdate ()
	{
		arrows_1.SetTextureOffset ("_MainTex", new Vector2 (arrows_1.GetTextureOffset ("_MainTex").x - 0.02f, 0));
		
		if (timer < 0.5f)
			timer += 0.02f;
		else
		{
			timer = 0;
		}
	}
}
