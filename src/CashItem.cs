/*
 * A cash pickup that keeps facing the camera. When the player touches it, its random amount is
 * added to the saved "Cash" pref. It then fades out while its label floats upward, and both are
 * destroyed three seconds later.
 */
using UnityEngine;

public class CashItem : MonoBehaviour
{
	public int amount;
	public bool active;
	public TextMesh info;

	void Start ()
	{		
		// Integer Random.Range excludes the upper bound, so amount is 100 to 900 in steps of 100.
		amount = Random.Range(1, 10) * 100;
		active = true;
	}
	
	void FixedUpdate ()
	{
		transform.LookAt (Camera.main.transform.position);
	 	
		if (active) 
		{
			GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f,Mathf.Lerp(GetComponent<MeshRenderer>().material.GetColor("_TintColor").a, 1f,0.1f)));
			info.text = string.Empty;
		}
		else 
		{
			GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f,Mathf.Lerp(GetComponent<MeshRenderer>().material.GetColor("_TintColor").a, 0,0.1f)));
			info.text = amount.ToString() + "$";
			info.transform.localPosition += info.transform.up * 0.01f;
		}
	}

	
	void OnTriggerEnter (Collider col)
	{
		if (col.CompareTag ("Player") && active)
		{
			GetPrize();
		}
	}

	public void GetPrize ()
	{
		PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash") + amount);
		active = false;
		info.transform.parent = Camera.main.transform;
		GameObject.Find("notification_fx").GetComponent<AudioSource>().Play();
		Destroy (info.gameObject, 3);
		Destroy (gameObject, 3);
	}
}
