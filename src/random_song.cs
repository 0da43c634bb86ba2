/*
 * Keeps one music player alive across scene loads, starting at a random song, playing each in turn
 * when one ends, and following the saved music volume every frame.
 */
using UnityEngine;

public class random_song : MonoBehaviour 
{
	public AudioClip[] songs;
	public int current;
	private AudioSource source;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		source = GetComponent<AudioSource>();
		current = Random.Range(0, songs.Length);
		Play();
	}

	void Update()
	{
		source.volume = PlayerPrefs.GetFloat("MusicVolume");

		if(!source.isPlaying)
		{
			NextTrack();
		}
	}

	public void NextTrack()
	{
		current = (current + 1) % songs.Length;
		Play();
	}

	void Play()
	{
		source.clip = songs[current];
		source.Play();
	}
}
