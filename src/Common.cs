using UnityEngine;

/// <summary>
/// The state that the managers share across scenes.
/// </summary>
public static class Common
{
	public static Color fadeColor = Color.black;

	public static bool isReplayModeOn;

	public static bool isResuming;

	public static bool isGamePaused;

	public static int LastBallResult;
}
