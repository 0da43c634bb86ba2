/*
 * Captures the screen to a PNG in the app's persistent data folder and hands it to the Android
 * share sheet with a message and link. takeScreenShotAndShare starts the capture coroutine, which
 * waits for the end of the frame, removes any old file, polls until the new file exists and then
 * starts the share coroutine. In the editor the share step does nothing.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Share_Screenshot : MonoBehaviour 
{
	public string GooglePlayLink;

	public Canvas canvas;

	public void takeScreenShotAndShare()
	{
		StartCoroutine(takeScreenshotAndSave());
	}

	private IEnumerator takeScreenshotAndSave()
	{
		string path = string.Empty;
		yield return new WaitForEndOfFrame();
		
		Directory.CreateDirectory(Application.persistentDataPath + "/ScreenShots");
		path = Application.persistentDataPath + "/ScreenShots/temp_screenshot.png";
		
		// Deleting first matters: the wait below checks File.Exists, so a leftover file would let
		// sharing start before the new capture is written.
		File.Delete(path);
		Application.CaptureScreenshot(path);
		// The capture is written after the frame is drawn: the share waits for the new file.
		while(!File.Exists(path))
			yield return null;

		StartCoroutine(shareScreenshot(path));
	}

	private IEnumerator shareScreenshot(string destination)
	{
		string ShareSubject = "Share Screenshot!"; 
		string shareLink = "Get it for FREE!\n"+GooglePlayLink; 
		string textToShare = "Check this game!"; // your text

		// Builds an ACTION_SEND intent through the Java bridge with the file URI, text and
		// subject, typed image/png, and starts it from the current Unity activity.
		if(Application.isEditor == false)
		{
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"); 
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent"); 
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND")); 
			
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"); 
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://" + destination);
			
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject); 
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),textToShare + shareLink); 
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),ShareSubject); 
			intentObject.Call<AndroidJavaObject>("setType", "image/png"); 
			
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity"); 
			
			currentActivity.Call("startActivity", intentObject); 
		}
		
		yield return null;
	}
}
