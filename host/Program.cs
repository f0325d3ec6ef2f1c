// The engine host's part, and no more: registers the scenes, loads SplashScene and plays frames, with
// the player's commands read from the console, one a line. After each the game plays on for one second.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	// Where each swipe drags the mouse from the board's centre, in pixels.
	static readonly Dictionary<string, Vector2> swipes = new Dictionary<string, Vector2> {
		{ "left", new Vector2(-150f, 0f) }, { "right", new Vector2(150f, 0f) },
		{ "upleft", new Vector2(-75f, 130f) }, { "upright", new Vector2(75f, 130f) },
		{ "downleft", new Vector2(-75f, -130f) }, { "downright", new Vector2(75f, -130f) } };

	public static void Main()
	{
		Scenes.Register();
		Application.LoadLevel("SplashScene");
		Engine.Step();
		string line;
		// The loop ends on Application.Quit, at the end of input, or on the line "quit", which is
		// neither echoed nor run.
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.WriteLine("> " + line);
			try
			{
				Do(line.Trim());
			}
			catch (Exception)
			{
				// Any failure in Do prints this: an unknown verb or swipe, a missing word, an
				// unparsable number, or a name that GameObject.Find misses, on which Tap throws.
				Console.WriteLine("commands: tap NAME, swipe " + string.Join("|", swipes.Keys) + ", key escape, wait SECONDS, show, quit");
			}
			// This follows every command, failed or not, and plays 50 frames of 0.02 s.
			Engine.Play(1f);
		}
	}

	public static void Do(string command)
	{
		string[] words = command.Split(' ');
		switch (words[0])
		{
			case "tap":
				Tap(GameObject.Find(words[1]));
				break;
			case "swipe":
				Vector2 end = swipes[words[1]];
				// The swipe takes three frames because each Input flag lasts one: press at the
				// screen's origin, which is the board's centre, then drag, then release.
				Input.Press(Vector3.zero);
				Engine.Step();
				Input.mousePosition = end;
				Engine.Step();
				Input.Release();
				Engine.Step();
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				Engine.Step();
				break;
			case "wait":
				// Invariant culture, so "0.5" reads as half a second in any locale.
				Engine.Play(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "show":
				Show();
				break;
			default:
				throw new ArgumentException(command);
		}
	}

	// Clicks a UI button or toggle; presses and releases the mouse on anything else.
	static void Tap(GameObject target)
	{
		Button button = target.GetComponent<Button>();
		Toggle toggle = target.GetComponent<Toggle>();
		if (button != null)
		{
			if (button.interactable)
				button.onClick.Invoke();
		}
		else if (toggle != null)
			toggle.isOn = !toggle.isOn;
		else
		{
			// ButtonScript's raycast maps this screen point back to the object's world position,
			// where its collider lies.
			Input.Press(Camera.main.WorldToScreenPoint(target.transform.position));
			Engine.Step();
			Input.Release();
		}
		Engine.Step();
	}

	static void Show()
	{
		Console.WriteLine("scene: " + Engine.sceneName);
		var game = (GameManagerScript)UnityEngine.Object.FindObjectOfType(typeof(GameManagerScript));
		if (game != null)
		{
			var balls = GameObject.FindGameObjectsWithTag("Ball").Select(b => b.GetComponent<BallScript>()).ToList();
			int index = 0;
			// This walks game.points in the order Scenes builds them. Cells are four characters
			// wide, so a row of 3 is indented four spaces to centre it.
			foreach (int count in new[] { 3, 4, 5, 4, 3 })
			{
				string row = new string(' ', 2 * (5 - count));
				for (int i = 0; i < count; i++, index++)
				{
					// Balls are matched by currentPosition, so a sliding ball shows where it is
					// heading.
					var ball = balls.FirstOrDefault(b => b.currentPosition == game.points[index].position);
					row += ball == null ? "  . " : string.Format("{0,3} ", ball.ballValue);
				}
				Console.WriteLine(row);
			}
		}
		foreach (var animator in UnityEngine.Object.FindObjectsOfType<Animator>())
			Console.WriteLine(animator.name + ": " + animator.state);
		foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			Console.WriteLine(text.name + ": " + text.text);
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
			Console.WriteLine(text.name + ": " + text.text);
		foreach (var toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
			Console.WriteLine(toggle.name + ": " + (toggle.isOn ? "on" : "off"));
	}
}
