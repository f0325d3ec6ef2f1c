// A replacement for the community CameraFade script: it draws nothing, and calls onFadeFinish once,
// after delay + duration of game time.
using System;
using UnityEngine;

public class CameraFade
{
	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish = null)
	{
		if (onFadeFinish != null)
			Engine.After(fadeDelay + fadeDuration, onFadeFinish);
	}
}
