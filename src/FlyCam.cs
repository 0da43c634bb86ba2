/*
 * A free-flying camera. Mouse offset from the screen centre turns it, and WASD moves it along its
 * own axes. R and F move it vertically at half weight, and the scroll wheel changes speed.
 * actSpeed eases movement in and out.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour {

	private float actSpeed;
	private Vector3 lastDir = new Vector3();

	public bool inverted;
	public float speed = 1f;
	public float sensitivity = 100f;
	public float acceleration = 0.1f;
	
	
	void Start ()
	{
		Cursor.visible = false;
	}

	void Update () 
	{
		Vector3 mousePos = Input.mousePosition;
		mousePos.x = mousePos.x / Screen.width;
		mousePos.y = mousePos.y / Screen.height;
		
		mousePos -= new Vector3(0.5f,0.5f,0);
		
		// Multiplying x by sign(x) and x again squares it but keeps its sign, so a 0.25 offset
		// from centre becomes 0.0625 and small cursor moves barely turn the view.
		mousePos.x = mousePos.x*Mathf.Sign(mousePos.x)*mousePos.x;
		mousePos.y = mousePos.y*Mathf.Sign(mousePos.y)*mousePos.y;

		if (!inverted)
			mousePos.y = -mousePos.y;


		mousePos = mousePos * sensitivity;
		mousePos.y *= 0.5f;
		
		mousePos = new Vector3(transform.eulerAngles.x + mousePos.y,	transform.eulerAngles.y + mousePos.x,	0);
	
		
		Quaternion rotation = transform.rotation;
		rotation = Quaternion.Slerp(rotation, Quaternion.Euler(mousePos), 0.1f);
		transform.rotation = rotation;

		
		speed += Input.GetAxis("Mouse ScrollWheel");
		
		Vector3 dir = Vector3.zero;
		
		if (Input.GetKey(KeyCode.W)) {
			dir.z = dir.z + 1;
		}
		if (Input.GetKey(KeyCode.S)) {
			dir.z = dir.z - 1;
		}
		if (Input.GetKey(KeyCode.D)) {
			dir.x = dir.x + 1;
		}
		if (Input.GetKey(KeyCode.A)) {
			dir.x = dir.x - 1;
		}
		if (Input.GetKey(KeyCode.R)) {
			dir.y = dir.y + 0.5f;
		}
		if (Input.GetKey(KeyCode.F)) {
			dir.y = dir.y - 0.5f;
		}
		dir.Normalize();
		// lastDir holds the last pressed direction, so the camera keeps gliding that way while
		// actSpeed decays after the keys are released.
		if (dir.magnitude > 0.001f) {
			if (actSpeed < 1.0f) {
				actSpeed += acceleration * Time.deltaTime * 40.0f;
			}
			else actSpeed = 1.0f;
			lastDir = dir;
		}
		else if (actSpeed > 0) {
			actSpeed -= acceleration * Time.deltaTime * 20.0f;
		}
		else {
			actSpeed = 0f;
		}
		transform.Translate(lastDir * actSpeed * speed * Time.deltaTime);
	}
}
