/*
 * Ping-pongs a material's main texture through the frames array, advancing one frame whenever the
 * timer passes delay.
 */
using UnityEngine;

public class Frame_Anim : MonoBehaviour {
	public Material mat;
	public Texture[] frames;
	public float delay;

	float timer;
	int frame;
	bool reverse;
	// Use this for initialization
	void Start () {
		
	}
	
	void FixedUpdate () {
		if (timer < delay) {
			// Adds a fixed 0.02 per physics step instead of the actual step length.
			timer += 0.02f;
		} else {
			timer = 0.0f;
			if (!reverse) {
				if (frame < frames.Length - 1) {
					frame++;
				} else {
					frame = 0;
					reverse = !reverse;
				}
			} else {
				if (frame > 0) {
					frame--;
				} else {
					frame = frames.Length - 1;
					reverse = !reverse;
				}
			}

			// Direction flips at either end, so four frames play 1,2,3,2,1,0,1.
			if (frame == frames.Length - 1) {
				reverse = !reverse;
			}
			if (frame == 0) {
				reverse = !reverse;
			}
			mat.mainTexture = frames [frame];
		}
	}
}
