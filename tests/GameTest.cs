using System;
using System.IO;
using System.Linq;
using Facebook;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a fresh run: a new engine with the host's scenes, empty PlayerPrefs.
public abstract class GameTest
{
	// A full board in which no two neighbours are equal, top row first.
	protected static readonly int[] fullBoard = { 4, 2, 3, 2, 3, 4, 2, 3, 4, 2, 3, 4, 2, 3, 4, 2, 4, 2, 3 };

	protected GameTest()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Settings.InitializeSettings();
		Common.isGamePaused = Common.isResuming = Common.isReplayModeOn = false;
		GameManagerScript.singleton = null;
		FB.IsInitialized = FB.IsLoggedIn = false;
		FB.error = null;
		Scenes.Register();
	}

	protected static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Engine.Play(1f);
	}

	// Each command as the host runs it, with its second of play.
	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Do(command);
			Engine.Play(1f);
		}
	}

	protected static string Output(Action action)
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	protected static string Text(string name)
	{
		var go = GameObject.Find(name);
		var mesh = go.GetComponent<TextMesh>();
		return mesh != null ? mesh.text : go.GetComponent<UnityEngine.UI.Text>().text;
	}

	protected static bool IsActive(string name) { return GameObject.Find(name) != null; }

	protected static BallScript[] Balls() { return GameObject.FindGameObjectsWithTag("Ball").Select(b => b.GetComponent<BallScript>()).ToArray(); }

	// The values on the 19 points, top row first; 0 where no ball stands.
	protected static int[] Board()
	{
		return GameManagerScript.singleton.points.Select(p => Balls().Where(b => b.currentPosition == p.position).Sum(b => b.ballValue)).ToArray();
	}

	// Resumes a saved game with the board given as in Board(), as the menu's Resume does.
	protected static void Resume(int[] board, int score = 0)
	{
		Load("GameScene");
		var points = GameManagerScript.singleton.points;
		var taken = Enumerable.Range(0, points.Length).Where(i => i < board.Length && board[i] > 0).ToArray();
		PlayerPrefsX.SetVector3Array("BallPositions", taken.Select(i => points[i].position).ToArray());
		PlayerPrefsX.SetIntArray("BallValues", taken.Select(i => board[i]).ToArray());
		PlayerPrefs.SetInt("CurrentScore", score);
		Common.isResuming = true;
		Load("GameScene");
	}
}
