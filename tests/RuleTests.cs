/*
 * Checks game rules one level below the host's commands. It covers how ReplayData groups and
 * reloads moves, how BallScript.Move settles a row, when TryMove finds a move, that spawns avoid
 * occupied points after undo, how undo treats the best score, and the default settings. Boards
 * come from GameTest.Resume, and scripts are called directly, with only as much play as each check
 * needs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	[Fact]
	public void ReplayDataGroupsAdjacentMovesAndKeepsThemOverAShortRecording()
	{
		var data = new ReplayData();
		data.AddMove(false, Vector3.zero, Vector3.zero);
		data.AddMove(true, Vector3.zero, new Vector3(1f, 0f, 0f));
		data.AddMove(false, Vector3.zero, new Vector3(2f, 0f, 0f));
		data.AddMove(true, Vector3.zero, Vector3.zero);
		// The four moves fall into groups of 1, 2 and 1. A fourth request returns no moves once
		// they run out.
		Assert.Equal(new[] { 1, 2, 1, 0 }, Enumerable.Range(0, 4).Select(_ => data.GetNextMoves().Count));

		// A stored recording of one move leaves the moves in place, rewound.
		PlayerPrefsX.SetIntArray("ReplayGroups", new[] { 1 });
		PlayerPrefsX.SetVector3Array("ReplayStartPositions", new[] { Vector3.zero });
		PlayerPrefsX.SetVector3Array("ReplayDestinations", new[] { Vector3.zero });
		data.LoadData();
		// Groups holds each move's group number, 0, 1, 1, 2, which is the grouping counted above,
		// so the one-move recording left it unchanged.
		Assert.Equal(new[] { 0, 1, 1, 2 }, data.Groups);
		Assert.True(data.GetNextMoves()[0].IsSpawn);
	}

	[Fact]
	public void ASwipeSettlesARowFromItsFarEndWhateverOrderTheBallsMoveIn()
	{
		int[][] rows = { new[] { 1, 1, 0 }, new[] { 2, 1, 0 }, new[] { 1, 1, 1 }, new[] { 2, 1, 1 } };
		// Each top row settles from its far end in either order of moves. So 1,1,0 gives 0,0,2,
		// and 1,1,1 merges only the two rightmost, giving 0,1,2.
		int[][] settled = { new[] { 0, 0, 2 }, new[] { 0, 2, 1 }, new[] { 0, 1, 2 }, new[] { 0, 2, 2 } };
		for (int i = 0; i < rows.Length; i++)
		{
			foreach (bool isReversed in new[] { false, true })
			{
				Resume(rows[i]);
				var balls = Balls().OrderBy(b => b.currentPosition.x).ToArray();
				foreach (var ball in isReversed ? balls.Reverse() : balls)
					ball.Move(MovementDirection.RIGHT);
				// A fifth of a second lets the moves finish before the row is read.
				Engine.Play(0.2f);
				Assert.Equal(settled[i], Board().Take(3));
			}
		}
	}

	[Fact]
	public void OnAFullBoardOnlyAPairCanMove()
	{
		Resume(fullBoard);
		// fullBoard has no two equal neighbours, so no ball can move.
		Assert.DoesNotContain(Balls(), b => b.TryMove());

		var board = (int[])fullBoard.Clone();
		// A 2 at index 0 sits beside the 2 at index 1, so at least one ball can move.
		board[0] = 2;
		Resume(board);
		Assert.Contains(Balls(), b => b.TryMove());
	}

	[Fact]
	public void NoBallSpawnsOntoAnotherAfterAnUndo()
	{
		Resume(new[] { 1, 2, 0, 3, 0, 0, 4 });
		for (int i = 0; i < 4; i++)
		{
			Do("swipe right", "tap UndoButton", "swipe left");
			var balls = Balls();
			// After each round of swipe, undo and opposite swipe, no two balls share a position.
			Assert.Equal(balls.Length, balls.Select(b => b.currentPosition).Distinct().Count());
		}
	}

	[Fact]
	public void UndoLowersTheBestScoreOnlyWhenTheTwoWereEqual()
	{
		Resume(new[] { 1, 1 });
		Do("swipe right", "tap UndoButton");
		// With no best stored, score and best were both 2 after the merge, so undo lowers the best
		// to 0 along with the score.
		Assert.Equal("0", Text("BestText"));

		PlayerPrefs.SetInt("BestScore", 50);
		Resume(new[] { 1, 1 }, 10);
		Do("swipe right", "tap UndoButton");
		Assert.Equal("10", Text("ScoreText"));
		// The stored best of 50 is above the score of 12, so undo restores the score of 10 and
		// leaves the best alone.
		Assert.Equal("50", Text("BestText"));
	}

	[Fact]
	public void SettingsAreOnBeforeAnythingIsStored()
	{
		PlayerPrefs.DeleteAll();
		Settings.InitializeSettings();
		// With nothing stored, music and sounds both start on.
		Assert.True(Settings.IsMusicOn && Settings.IsSoundsOn);
	}
}
