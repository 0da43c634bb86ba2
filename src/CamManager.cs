/*
 * Each frame snaps the main camera to the player car's chase point or driver seat, and ChangeView
 * toggles between the two.
 */
using UnityEngine;

public class CamManager : MonoBehaviour 
{
	public int view;
	private Car car;

	/// <summary>
	/// The car is looked up lazily by the Player tag, so the camera follows whichever tagged car
	/// exists once the scene has spawned it.
	/// </summary>
	void Update()
	{
		if(car == null)
		{
			car = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();
		}

		Transform target = view == 0 ? car.Cam : car.driver;
		Camera.main.transform.position = target.position;
		Camera.main.transform.rotation = target.rotation;
	}

	public void ChangeView()
	{
		view = (view + 1) % 2;
	}
}
