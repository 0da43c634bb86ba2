/*
 * Instantiates the car at the stored "Car" index at this object's position and rotation, through
 * Photon when connected so other players see it, then applies the scene's menu, night and snow
 * settings.
 */
using UnityEngine;

public class Spawn : MonoBehaviour 
{
	public float Snow;
	public bool Night;
	public GameObject[] Cars;
	public GameObject car;
	public bool menu;
	public bool event_mode;

	void Awake()
	{
		// The stored index must be within Cars, or the lookup throws.
		SpawnCar(PlayerPrefs.GetInt("Car"));
	}

	public void SpawnCar (int c) 
	{
		if(!PhotonNetwork.connected)
		{
			car = Instantiate(Cars[c],transform.position,transform.rotation) as GameObject;
		}
		else
		{
			car = PhotonNetwork.Instantiate(Cars[c].name,transform.position,transform.rotation,1);
		}

		if(menu)
		{
			car.GetComponent<Car>().Driveble = false;
		}
		car.GetComponent<Car>().Started = true;

		if(Night)
		{
			car.transform.Find("Headlights").gameObject.SetActive(true);
		}

		car.GetComponent<Car>().Snow = Snow;
	}
}
