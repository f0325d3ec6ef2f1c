// Stand-in for the Unity engine's input and camera. There is no screen: the host and the tests drive
// the mouse and the keys frame by frame through Press, Release, mousePosition and PressKey.
namespace UnityEngine
{
	public enum KeyCode { Escape }

	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		static bool held, pressed, released;
		static KeyCode? keyReleased;

		public static int touchCount { get { return touches.Length; } }

		public static bool GetMouseButtonDown(int button) { return pressed; }

		public static bool GetMouseButton(int button) { return held; }

		public static bool GetMouseButtonUp(int button) { return released; }

		public static bool GetKeyUp(KeyCode key) { return keyReleased == key; }

		// The driver: each lasts for the next frame.
		public static void Press(Vector3 position)
		{
			mousePosition = position;
			held = pressed = true;
		}

		public static void Release()
		{
			held = false;
			released = true;
		}

		public static void PressKey(KeyCode key) { keyReleased = key; }

		internal static void EndFrame()
		{
			pressed = released = false;
			keyReleased = null;
		}
	}

	// A fixed orthographic view: 100 pixels a unit, the world's origin at the screen's.
	public class Camera
	{
		public static Camera main = new Camera();

		public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x / 100f, position.y / 100f, 0f); }

		public Vector3 WorldToScreenPoint(Vector3 position) { return new Vector3(position.x * 100f, position.y * 100f, 0f); }
	}
}
