/*
 * Each child transform has a one-in-five chance of getting a random prefab from items.
 */
using UnityEngine;

public class CityItems : MonoBehaviour
{
	public GameObject[] items;

	void Start ()
	{
		for (int i = 0; i < transform.childCount; i++) 
		{
			if (Random.Range(0,5) == 3)
				Instantiate (items[Random.Range(0, items.Length)], transform.GetChild (i).position, Quaternion.identity);
		}
	}
}
