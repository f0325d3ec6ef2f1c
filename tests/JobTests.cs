/*
 * Drives the game through the host's commands and checks what a player would see: texts, sprites,
 * board values, stored PlayerPrefs, the "[sound]" lines written to the console and the current
 * scene. Each test sets up its state through the GameTest helpers, mostly Resume with a hand-made
 * board, then plays one second per command through Do. The times and counts in the asserts add up
 * those seconds.
 */
using System.Globalization;
using System.Linq;
using Facebook;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each thing a player does in the game.
public class JobTests : GameTest
{
	[Fact]
	public void SplashFadesAndOpensTheMenu()
	{
		Load("SplashScene");
		// Load has already played one second, so the splash must still show after seven seconds in
		// all and give way to the menu by the eighth.
		Engine.Play(6f);
		Assert.Equal("SplashScene", Engine.sceneName);
		Engine.Play(1f);
		Assert.Equal("MenuScene", Engine.sceneName);
	}

	[Fact]
	public void MenuShowsTheBestBallAndOpensEachMode()
	{
		PlayerPrefs.SetInt("BestBall", 7);
		// FreeUndo is stored as false first, so the later assert shows that starting a new game
		// turns it on.
		PlayerPrefsX.SetBool("FreeUndo", false);
		Load("MenuScene");
		var menu = MenuManagerScript.singleton;
		Assert.Equal("New game", Text("NewGameButtonCaption"));
		// A stored best ball of 7 selects the sprite at index 7 of bestBallSprites.
		Assert.Same(menu.bestBallSprites[7], menu.bestBallRenderer.sprite);
		// The scores button is checked only through the click sound it writes to the console.
		Assert.Contains("[sound] click", Output(() => Do("tap ScoresButton")));

		Do("tap NewGameButton");
		Assert.Equal("GameScene", Engine.sceneName);
		Assert.True(PlayerPrefsX.GetBool("FreeUndo", false));
		Load("MenuScene");
		Do("tap ResumeButton");
		Assert.True(Common.isResuming);
		Load("MenuScene");
		Do("tap ReplayButton");
		// isResuming was set by the Resume tap above, so replay mode must leave it false again.
		Assert.True(Common.isReplayModeOn && !Common.isResuming);
		Load("MenuScene");
		// Escape on the menu quits, which shows as Engine.quit.
		Do("key escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void NewGameSpawnsTwoBallsAndCountsTheTime()
	{
		PlayerPrefs.SetInt("BestScore", 40);
		Load("MenuScene");
		Do("tap NewGameButton", "wait 63");
		Assert.Equal(2, Balls().Length);
		Assert.Equal("0", Text("ScoreText"));
		Assert.Equal("40", Text("BestText"));
		Assert.Equal("Score", Text("ScoreTextCaption"));
		// The clock reads 01:04: the 63 seconds waited plus the second Do plays after the wait.
		Assert.Equal("01:04", Text("TimeText"));
	}

	[Fact]
	public void SwipeMergesScoresSpawnsAndRecords()
	{
		// The two 1s on the top row merge on its far end, index 2, into a 2. The score gains 2 and
		// one ball spawns, so two balls remain, and a best of 0 rises to 2.
		Resume(new[] { 1, 1 });
		var points = GameManagerScript.singleton.points;
		string output = Output(() => Do("swipe right"));
		Assert.Equal(2, Board()[2]);
		Assert.Equal(2, Balls().Length);
		Assert.Equal("2", Text("ScoreText"));
		Assert.Equal(2, PlayerPrefs.GetInt("BestScore", 0));
		Assert.Contains("[sound] movement", output);
		Assert.Contains("[sound] ball", output);

		Do("tap HomeButton");
		// Leaving through Home stores the replay, and the merge's point must be among the
		// destinations after the first.
		Assert.Contains(points[2].position, PlayerPrefsX.GetVector3Array("ReplayDestinations").Skip(1));
	}

	[Fact]
	public void MilestonePopupPausesAndAfterTheFifteenEndsTheGame()
	{
		// Two 11s merge into a 12, which opens the popup and pauses. The 12 pairs with the popup
		// sprite at index 0.
		Resume(new[] { 11, 11 });
		Do("swipe right");
		var game = GameManagerScript.singleton;
		Assert.True(Common.isGamePaused);
		Assert.Equal("Base Layer.popup_enter", game.popup.GetComponent<Animator>().state);
		Assert.Same(game.popupBallSprites[0], game.popupBallImage.sprite);
		Assert.Equal("12", Text("PopupScoreText"));
		Do("tap PopupCloseButton");
		Assert.False(Common.isGamePaused);
		Assert.Equal("Base Layer.popup_exit", game.popup.GetComponent<Animator>().state);
		Assert.Equal("GameScene", Engine.sceneName);

		// Merging two 14s into a 15 and then closing the popup ends the game instead of returning
		// to play.
		Resume(new[] { 14, 14 });
		Do("swipe right", "tap PopupCloseButton");
		Assert.Equal("GameOverScene", Engine.sceneName);
	}

	[Fact]
	public void GameOverWhenNoBallCanMove()
	{
		// The top row leaves a single gap on a board with no equal neighbours, so after the swipe
		// and its spawn no move remains, and within a second the game-over scene opens.
		Resume(new[] { 2, 3, 0 }.Concat(fullBoard.Skip(3)).ToArray(), 30);
		Do("swipe right", "wait 1");
		Assert.Equal("GameOverScene", Engine.sceneName);
		var gameOver = GameOverManagerScript.singleton;
		// The result sprite at index 4 goes with the highest value the test placed, and the score
		// of 30 passed to Resume is shown.
		Assert.Same(gameOver.resultBallSprites[4], gameOver.resultBallRenderer.sprite);
		Assert.Equal("Game over", Text("BoxTitleText"));
		Assert.Equal("New game", Text("NewGameButtonText"));
		Assert.Equal("30", Text("ScoreText"));
		Do("tap NewGameButton");
		Assert.Equal(2, Balls().Length);
	}

	[Fact]
	public void UndoRestoresTheBoardAndLocksUntilTheNextSwipe()
	{
		PlayerPrefs.SetInt("BestScore", 50);
		// The best is set to 50 so that it stays above the score. Merging the 1s adds 2 to the
		// resumed 10, hence 12, and undo must bring back both the board and the 10.
		Resume(new[] { 1, 1, 0, 2 }, 10);
		int[] board = Board();
		Do("swipe right");
		Assert.Equal("12", Text("ScoreText"));
		Do("tap UndoButton");
		Assert.Equal(board, Board());
		Assert.Equal("10", Text("ScoreText"));
		Assert.True(IsActive("UndoLockImage"));
		Do("swipe left");
		Assert.False(IsActive("UndoLockImage"));
	}

	[Fact]
	public void LockedUndoAsksForThePurchaseWhichOnlyATestCanComplete()
	{
		Resume(new[] { 1, 1 });
		// The second tap finds undo locked. It only asks for the purchase, so the lock stays and
		// UnlimitedUndo stays false.
		Do("swipe right", "tap UndoButton", "tap UndoButton");
		Assert.True(IsActive("UndoLockImage"));
		Assert.False(PlayerPrefsX.GetBool("UnlimitedUndo", false));

		// Only the test completes the purchase, by calling Unibiller directly. That stores
		// UnlimitedUndo and lifts the lock at once.
		Unibiller.CompletePurchase();
		Assert.True(PlayerPrefsX.GetBool("UnlimitedUndo", false));
		Assert.False(IsActive("UndoLockImage"));
		// With the purchase stored, a fresh game's undo no longer locks.
		Resume(new[] { 1, 1 });
		Do("swipe right", "tap UndoButton");
		Assert.False(IsActive("UndoLockImage"));
	}

	[Fact]
	public void PauseSavesAndResumesTheSameBoard()
	{
		Resume(new[] { 1, 1, 0, 2 });
		Do("swipe right");
		int[] board = Board();
		Do("tap PauseButton");
		// The pause screen uses the same box and button names as game over, relabelled, and its
		// NewGameButton resumes the board instead of starting anew.
		Assert.Equal("Pause", Text("BoxTitleText"));
		Assert.Equal("Resume game", Text("NewGameButtonText"));
		Do("tap NewGameButton");
		Assert.Equal("GameScene", Engine.sceneName);
		Assert.Equal(board, Board());
	}

	[Fact]
	public void HomeAndEscapeSaveAndOpenTheMenu()
	{
		foreach (string command in new[] { "tap HomeButton", "key escape" })
		{
			// PlayerPrefs are cleared each round, so BestBall and BallValues come only from that
			// round's save.
			PlayerPrefs.DeleteAll();
			Resume(new[] { 1, 1, 0, 2 });
			Do("swipe right", command);
			Assert.Equal("MenuScene", Engine.sceneName);
			// Merging the 1s makes a 2, the best ball. The merged 2, the other 2 and the spawned
			// ball give three saved values.
			Assert.Equal(2, PlayerPrefs.GetInt("BestBall", 1));
			Assert.Equal(3, PlayerPrefsX.GetIntArray("BallValues").Length);
		}
	}

	[Fact]
	public void ResumeBringsBackTheBoardScoreAndTime()
	{
		Load("MenuScene");
		// Counted after the new game's tap, two swipes of a second each, five seconds waited and
		// one more played give 00:08.
		Do("tap NewGameButton", "swipe left", "swipe right", "wait 5");
		int[] board = Board();
		string score = Text("ScoreText"), time = Text("TimeText");
		Do("tap HomeButton", "tap ResumeButton", "wait 1");
		Assert.Equal(board, Board());
		Assert.Equal(score, Text("ScoreText"));
		// The clock goes on from the time saved, for the two seconds played since.
		Assert.Equal("00:08", time);
		Assert.Equal("00:10", Text("TimeText"));
	}

	[Fact]
	public void ReplayPlaysTheBestGameBackAtAChosenSpeed()
	{
		Load("MenuScene");
		Do("tap NewGameButton", "swipe left", "swipe right");
		int[] board = Board();
		Do("tap HomeButton", "tap ReplayButton");
		// Each tap on the speed text doubles the speed up to 16X and then wraps to 1X. Host.Do is
		// called directly, so no time passes between taps.
		Assert.Equal("1X", Text("TimeText"));
		Assert.Equal(new[] { "2X", "4X", "8X", "16X", "1X" }, Enumerable.Range(0, 5).Select(_ => { Host.Do("tap TimeText"); return Text("TimeText"); }));
		// Two spawns, then a move and a spawn for each swipe, one a second.
		Engine.Play(6f);
		// Six seconds cover two spawns plus a move and a spawn for each of the two swipes, which
		// rebuilds the recorded board.
		Assert.Equal(board, Board());
		// Two more seconds end the replay and return to the menu.
		Engine.Play(2f);
		Assert.Equal("MenuScene", Engine.sceneName);

		// Home and Escape leave a replay and keep the player's saved game.
		int[] saved = PlayerPrefsX.GetIntArray("BallValues");
		foreach (string command in new[] { "tap HomeButton", "key escape" })
		{
			// A second of replay is played before leaving, so the replay is under way when Home or
			// Escape is used.
			Do("tap ReplayButton", "wait 1", command);
			Assert.Equal("MenuScene", Engine.sceneName);
			Assert.Equal(saved, PlayerPrefsX.GetIntArray("BallValues"));
		}
	}

	[Fact]
	public void GameMenuTurnsInputMusicAndSoundsOffAndOn()
	{
		Resume(new[] { 1, 0, 0, 2 });
		int[] board = Board();
		// With the game menu open, the swipe leaves the board as it was.
		Do("tap OpenMenuButton", "swipe right");
		Assert.Equal(board, Board());
		Do("tap CloseMenuButton", "swipe right");
		// After closing the menu, the swipe takes the 1 to index 2, the top row's end. It takes
		// the 2 from index 3 to index 6, the end of the four-point second row.
		Assert.Equal(1, Board()[2]);
		Assert.Equal(2, Board()[6]);

		// The soundtrack is found as the only looping AudioSource.
		var soundtrack = Object.FindObjectsOfType<AudioSource>().Single(a => a.loop);
		Do("tap MusicToggle");
		Assert.False(soundtrack.isPlaying);
		// Turning music back on plays the soundtrack again, seen in its console line.
		Assert.Contains("[sound] soundtrack", Output(() => Do("tap MusicToggle")));
		Assert.True(soundtrack.isPlaying);
		Do("tap SoundsToggle");
		// With sounds off, a swipe writes no sound line at all.
		Assert.DoesNotContain("[sound]", Output(() => Do("swipe left")));

		// A new run reads the saved settings.
		Settings.InitializeSettings();
		Load("MenuScene");
		// The toggles read inverted. SoundsToggle, tapped once to turn sounds off, is on.
		// MusicToggle, tapped off and on again, is off. So isOn marks a silenced channel.
		Assert.True(Object.FindObjectsOfType<Toggle>().Single(t => t.name == "SoundsToggle").isOn);
		Assert.False(Object.FindObjectsOfType<Toggle>().Single(t => t.name == "MusicToggle").isOn);
	}

	[Fact]
	public void ShareLogsInPostsAndRestoresTheButton()
	{
		// Before any game the menu's share fails at once, logged in or not, and the button comes back.
		Load("MenuScene");
		Do("tap MenuShareButton", "tap MenuShareButton");
		Assert.True(GameObject.Find("MenuShareButton").GetComponent<Button>().interactable && !IsActive("SharingPanel"));

		Resume(new[] { 1, 1 });
		Do("swipe right");
		var shareButton = GameManagerScript.singleton.popupShareButton;
		string output = Output(() => Do("tap PopupShareButton"));
		Assert.Contains("I reached the 2 ball in 00:0", output);
		Assert.True(shareButton.interactable && !IsActive("SharingPanel"));

		// With FB.error set, the share fails and the button comes back without the sharing panel.
		FB.error = "offline";
		Do("tap PopupShareButton");
		Assert.True(shareButton.interactable && !IsActive("SharingPanel"));

		// onClick is invoked directly, so no second passes and the sharing panel is still open
		// when checked.
		shareButton.onClick.Invoke();
		Assert.True(IsActive("SharingPanel"));
		Do("tap CancelSharingButton");
		Assert.True(shareButton.interactable && !IsActive("SharingPanel"));

		FB.error = null;
		// The game-over share reports the stored LastBall of 9, and sharing from there starts a
		// new game.
		PlayerPrefs.SetInt("LastBall", 9);
		Load("GameOverScene");
		Assert.Contains("I reached the 9 ball in 00:00", Output(() => Do("tap ShareButton")));
		Assert.Equal("GameScene", Engine.sceneName);
	}

	[Fact]
	public void OneSoundManagerPlaysAcrossScenes()
	{
		string output = Output(() =>
		{
			Load("SplashScene");
			// Load's second plus eight more pass the splash, so the menu is up for the tap.
			Engine.Play(8f);
			Do("tap NewGameButton");
		});
		// Across splash, menu and game only one SoundManagerScript remains, and the soundtrack
		// line appears once.
		Assert.Single(Object.FindObjectsOfType<SoundManagerScript>());
		Assert.Single(output.Split('\n'), l => l.Contains("[sound] soundtrack"));
		Assert.Contains("[sound] click", output);
	}

	[Fact]
	public void WithoutALanguageFileTheKeysAreReplacedByEnglish()
	{
		CultureInfo system = CultureInfo.CurrentUICulture;
		// fr-FR is set as a culture without a language file, so the caption must fall back to
		// English.
		CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
		try
		{
			Load("MenuScene");
			Assert.Equal("Replay", Text("ReplayButtonCaption"));
		}
		finally
		{
			// The culture is restored even if the assert fails, so later tests read captions in
			// the system language.
			CultureInfo.CurrentUICulture = system;
		}
	}

	[Fact]
	public void DebugPanelShowsTheKeyHashStoredAtFacebookInit()
	{
		Load("GameScene");
		Do("tap KeyhashButton");
		Assert.True(IsActive("DebugPanel"));
		// The debug text must equal the key hash held by FB.
		Assert.Equal(FB.AndroidKeyHash, Text("DebugText"));
	}

	[Fact]
	public void EscapeOnThePauseScreenOpensTheMenuAndTheNextGamePlays()
	{
		Load("GameOverScene");
		Do("key escape");
		Assert.Equal("MenuScene", Engine.sceneName);

		Load("GameScene");
		// Escape on the pause screen opens the menu. The new game started from there must answer
		// swipes and run its clock, so the board and the time both change.
		Do("tap PauseButton", "key escape", "tap NewGameButton");
		int[] board = Board();
		string time = Text("TimeText");
		Do("swipe left", "swipe right");
		Assert.NotEqual(board, Board());
		Assert.NotEqual(time, Text("TimeText"));
	}
}
