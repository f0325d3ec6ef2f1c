/*
 * Fades the splash scene in, waits three seconds, then fades out and loads MenuScene.
 */
using UnityEngine;

public class SplashManagerScript : MonoBehaviour {
	// Use this for initialization
	void Start () {	
		CameraFade.StartAlphaFade(Common.fadeColor, true, 2f, 0.5f, () => {
			Invoke("StartGame", 3);
		});
	}
	
	void StartGame () {
		CameraFade.StartAlphaFade (Common.fadeColor, false, 2, 0, () => {
			Application.LoadLevel("MenuScene");
		});
	}
}
