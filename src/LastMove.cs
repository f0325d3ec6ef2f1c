using UnityEngine;

/// <summary>
/// The board and score from before a swipe, for the undo.
/// </summary>
public class LastMove
{
	public BallScript[] balls;

	public int score;

	public LastMove(GameObject[] balls, int score)
	{
		// The balls slide and are destroyed afterwards, so each one's point and value are copied now.
		this.balls = new BallScript[balls.Length];
		for (int i = 0; i < balls.Length; i++)
		{
			BallScript ball = balls[i].GetComponent<BallScript>();
			this.balls[i] = new BallScript { currentPosition = ball.currentPosition, ballValue = ball.ballValue };
		}
		this.score = score;
	}
}
