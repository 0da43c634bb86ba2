/*
 * Turns this object each fixed step to face the main camera.
 */
using UnityEngine;

public class look_at_cam : MonoBehaviour 
{
	void FixedUpdate()
	{
		transform.LookAt(Camera.main.transform.position);
	}
}
