/*
 * Holds four arrays of recorded drive samples: positions, rotations, throttle values and steering
 * values.
 */
using UnityEngine;

public class Recorded_Drift : MonoBehaviour 
{
	public Vector3 [] position_history;
	public Quaternion [] rotation_history;
	public float [] throttle_history;
	public float [] steering_history;
}
