/*
 * Turns this object each fixed step to face the main camera.
 */
using UnityEngine;

public class player_info : MonoBehaviour 
{
	void FixedUpdate()
	{
		transform.LookAt(Camera.main.transform.position);
	}
}
