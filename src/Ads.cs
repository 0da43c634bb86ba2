/*
 * Shows one advertisement through the advertisement service whenever ShowAd is called.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Ads : MonoBehaviour 
{
	public void ShowAd()
	{
		Advertisement.Show();
	}
}
