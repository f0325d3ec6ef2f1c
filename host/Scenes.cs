// The engine host's part: the four scenes that src/ loads by name, built in code as Unity builds them
// from its scene files, with the objects and fields that their scripts read. Sprites are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Masks are 1 &lt;&lt; layer: ball 256, point 512, button 32. Layer 5 is Unity's built-in UI
	/// layer.
	/// </summary>
	const int ballLayer = 8, pointLayer = 9, buttonLayer = 5;

	public static void Register()
	{
		Engine.AddScene("SplashScene", () => { Add<SoundManagerScript>("SoundManager"); Add<SplashManagerScript>("SplashManager"); });
		Engine.AddScene("MenuScene", BuildMenu);
		Engine.AddScene("GameScene", BuildGame);
		Engine.AddScene("GameOverScene", BuildGameOver);
	}

	/// <summary>
	/// Fields can be filled after AddComponent because Engine.Load wakes a scene's components only
	/// once its builder has returned, so every Awake sees them set.
	/// </summary>
	static void BuildMenu()
	{
		Add<SoundManagerScript>("SoundManager");
		var menu = Add<MenuManagerScript>("MenuManager");
		menu.buttonMask = 1 << buttonLayer;
		menu.bestBallSprites = Sprites(16);
		menu.bestBallRenderer = Add<SpriteRenderer>("BestBall");
		string[] buttons = { "NewGame", "Resume", "Scores", "Replay" };
		// Four collider buttons run down the middle at y 1.5, 0.5, -0.5 and -1.5, each with a
		// caption keyed "Button.NewGame" and so on.
		for (int i = 0; i < buttons.Length; i++)
			Caption(Collider(buttons[i] + "Button", 0f, 1.5f - i, buttonLayer), "Button." + buttons[i]);
		// The menu scene's game menu gets its own time text and a bare share button.
		GameMenu(UIText("MenuTimeText", "00:00"), UIButton("MenuShareButton", null));
	}

	static void BuildGame()
	{
		Add<SoundManagerScript>("SoundManager");
		var game = Add<GameManagerScript>("GameManager");
		game.ballSprites = Sprites(16);
		game.ballMask = 1 << ballLayer;
		game.pointMask = 1 << pointLayer;
		// 19 points in a hexagon of rows 3-4-5-4-3, the top row first; neighbours are 1.2 units apart.
		var points = new List<Transform>();
		// Row r has 5 - |r - 2| points, centred on x = 0, so row 0 gives x = -1.2, 0, 1.2 at y = 2
		// · 1.2 · sin 60° ≈ 2.08. Rows lie 1.04 apart and offset by 0.6, so diagonal neighbours
		// are √(0.6² + 1.04²) ≈ 1.2 apart, BallScript's pointDistance.
		for (int row = 0; row < 5; row++)
		{
			int count = 5 - Math.Abs(row - 2);
			for (int i = 0; i < count; i++)
				points.Add(Collider("Point", (i - (count - 1) / 2f) * 1.2f, (2 - row) * 1.2f * (float)Math.Sin(Math.PI / 3), pointLayer).transform);
		}
		// Show in Program prints the board by index, so this order is the one it reads.
		game.points = points.ToArray();
		game.ball = Collider("Ball", 0f, 0f, ballLayer);
		game.ball.tag = "Ball";
		game.ball.AddComponent<SpriteRenderer>();
		game.ball.AddComponent<BallScript>();
		// Taken out of the scene's objects, the template ball is never woken, so its
		// BallScript.Awake never runs and it never counts among the board's balls.
		Engine.Prefab(game.ball);

		game.scoreText = Add<TextMesh>("ScoreText");
		game.bestText = Add<TextMesh>("BestText");
		Caption(game.scoreText.gameObject, "Text.Score");
		Caption(game.bestText.gameObject, "Text.Best");
		game.timeText = Collider("TimeText", 0f, -4f, 0).AddComponent<TextMesh>();
		game.speedCaption = new GameObject("SpeedCaption");
		Caption(game.speedCaption, "Text.Speed");
		game.timeSprite = Add<SpriteRenderer>("TimeSprite").gameObject;

		// The popup's texts, image and buttons are its children, so they share its active state
		// and its destruction.
		game.popup = Add<Animator>("Popup").gameObject;
		game.popupScoreText = UIText("PopupScoreText", "0", game.popup);
		game.popupTimeText = UIText("PopupTimeText", "00:00", game.popup);
		game.popupBallImage = Add<Image>("PopupBallImage", game.popup);
		game.popupBallSprites = Sprites(2);
		game.popupShareButton = UIButton("PopupShareButton", null, game.popup);
		UIButton("PopupCloseButton", game.ResumeGame, game.popup);

		game.debugPanel = new GameObject("DebugPanel");
		game.debugText = UIText("DebugText", "", game.debugPanel);
		// Deactivating the panel also hides DebugText under it, while the keyhash button is
		// outside the panel and stays active.
		game.debugPanel.SetActive(false);
		UIButton("KeyhashButton", game.ShowAndroidKeyhash);

		// Collider buttons lie along y = 4, with home at x -2, undo at 0 and pause at 2. The undo
		// one also gets UndoButtonScript and a lock image child.
		var undo = GameButton("UndoButton", 0f).AddComponent<UndoButtonScript>();
		undo.lockImage = Add<Image>("UndoLockImage", undo.gameObject).gameObject;
		GameButton("HomeButton", -2f);
		GameButton("PauseButton", 2f);
		// A milestone is shared with the popup's ball and time.
		GameMenu(game.popupTimeText, game.popupShareButton);
	}

	static void BuildGameOver()
	{
		Add<SoundManagerScript>("SoundManager");
		var gameOver = Add<GameOverManagerScript>("GameOverManager");
		gameOver.buttonMask = 1 << buttonLayer;
		gameOver.resultBallSprites = Sprites(16);
		gameOver.resultBallRenderer = Add<SpriteRenderer>("ResultBall");
		gameOver.boxTitleText = Add<TextMesh>("BoxTitleText");
		gameOver.scoreText = Add<TextMesh>("ScoreText");
		gameOver.timeText = Add<TextMesh>("TimeText");
		gameOver.newGameButtonText = Add<TextMesh>("NewGameButtonText", Collider("NewGameButton", 0f, -1f, buttonLayer));
		gameOver.shareButton = Collider("ShareButton", 0f, -2f, buttonLayer);
	}

	// The game menu of GameMenuScript: its animated panel, the toggles, the sharing panel and the buttons.
	static void GameMenu(Text timeText, Button shareButton)
	{
		var menu = Add<GameMenuScript>("GameMenu");
		Add<Animator>("GameMenuPanel", menu.gameObject);
		var sharingPanel = new GameObject("SharingPanel");
		UIButton("CancelSharingButton", menu.CancelSharing, sharingPanel);
		sharingPanel.SetActive(false);
		UIButton("OpenMenuButton", menu.OpenMenu);
		UIButton("CloseMenuButton", menu.CloseMenu);
		shareButton.onClick.AddListener(menu.ShareButton);
		var musicToggle = Add<Toggle>("MusicToggle");
		musicToggle.onValueChanged.AddListener(menu.OnMusicToggleChanged);
		var soundsToggle = Add<Toggle>("SoundsToggle");
		soundsToggle.onValueChanged.AddListener(menu.OnSoundsToggleChanged);
		// The private serialized fields, set as Unity's scene loading sets them.
		var fields = new Dictionary<string, object> { { "musicToggle", musicToggle }, { "soundsToggle", soundsToggle },
			{ "shareButton", shareButton }, { "timeText", timeText }, { "sharingPanel", sharingPanel } };
		// A field name the class lacks makes GetField return null, and SetValue then throws.
		foreach (var field in fields)
			typeof(GameMenuScript).GetField(field.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, field.Value);
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component, new()
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	static GameObject Collider(string name, float x, float y, int layer)
	{
		// A CircleCollider2D lets the Physics2D searches and raycasts find the object, and x and y
		// are world units.
		var go = Add<CircleCollider2D>(name).gameObject;
		go.transform.position = new Vector3(x, y, 0f);
		go.layer = layer;
		return go;
	}

	// A collider button of the game scene, which ButtonScript reports to GameManagerScript.
	static GameObject GameButton(string name, float x)
	{
		var button = Collider(name, x, 4f, 0);
		button.tag = "Button";
		button.AddComponent<ButtonScript>();
		return button;
	}

	// A text tagged "Text" whose text is a key of the language file, for the managers to translate.
	static void Caption(GameObject parent, string key)
	{
		// The caption is named after its parent plus "Caption" and made its child, so it goes with
		// the parent.
		var caption = Add<TextMesh>(parent.name + "Caption", parent);
		caption.text = key;
		caption.gameObject.tag = "Text";
	}

	static Text UIText(string name, string text, GameObject parent = null)
	{
		var uiText = Add<Text>(name, parent);
		uiText.text = text;
		return uiText;
	}

	static Button UIButton(string name, Action onClick, GameObject parent = null)
	{
		var button = Add<Button>(name, parent);
		// Passing null leaves the button without a listener, and GameMenu later hooks the share
		// handler to such a button.
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	static Sprite[] Sprites(int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = new Sprite { name = "sprite" + i };
		return sprites;
	}
}
