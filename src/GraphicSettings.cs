/*
 * Applies the saved GraphicsLevel pref to the camera's image effects, far clip plane and texture
 * resolution. SetGraphics runs at Start and is public, so it can be called again.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class GraphicSettings : MonoBehaviour {

	public Antialiasing antialiasing;
	public Tonemapping tone;
	public ScreenOverlay overlay;
	public BloomOptimized bloom;
	public ScreenSpaceAmbientOcclusion ssao;

	void Start () {
		SetGraphics();
	}

	public void SetGraphics()
	{
		// Level 0 uses half-resolution textures and a 200-unit far plane. Any value other than 0,
		// 1 or 2 changes nothing.
		if (PlayerPrefs.GetInt("GraphicsLevel") == 0)
		{
			antialiasing.enabled = false;
			tone.enabled = true;
			bloom.enabled = false;
			ssao.enabled = false;
			Camera.main.farClipPlane = 200;
			QualitySettings.masterTextureLimit = 1;
		}
		if (PlayerPrefs.GetInt("GraphicsLevel") == 1)
		{
			antialiasing.enabled = true;
			tone.enabled = true;
			bloom.enabled = false;
			ssao.enabled = false;
			Camera.main.farClipPlane = 400;
			QualitySettings.masterTextureLimit = 0;
		}
		if (PlayerPrefs.GetInt("GraphicsLevel") == 2)
		{
			antialiasing.enabled = true;
			tone.enabled = true;
			bloom.enabled = true;
			ssao.enabled = false;
			Camera.main.farClipPlane = 400;
			QualitySettings.masterTextureLimit = 0;
		}
	}
}
