/*
 * Plays one random clip from sounds, then removes itself after three seconds.
 */
using UnityEngine;

public class CrashFX : MonoBehaviour {

	public AudioClip[] sounds;

	void Awake () {
		GetComponent<AudioSource>().clip = sounds[Random.Range(0,sounds.Length)];
		GetComponent<AudioSource>().Play();
		Destroy(gameObject, 3);
	}
}
