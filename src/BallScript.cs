using UnityEngine;
using System;
using System.Collections.Generic;

public class BallScript : MonoBehaviour
{
	public int ballValue;

	/// <summary>
	/// The point the ball stands on or slides to.
	/// </summary>
	public Vector3 currentPosition;

	public Vector3 destination;

	// Units a second: the longest slide, four points, ends well before SpawnBall comes at 0.25 s.
	private const float speed = 100f;
	private const float pointDistance = 1.2f;
	private bool isSliding;

	void Awake()
	{
		currentPosition = transform.position;
		destination = currentPosition;
		RefreshFreePositions();
	}

	void Start()
	{
		// Settled: MoveBalls leaves balls that still carry the instantiated name where they are.
		name = "Ball";
	}

	void Update()
	{
		if (!isSliding)
		{
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
		if (transform.position == destination)
		{
			isSliding = false;
			MergeOnArrival();
		}
	}

	public void SetBallValue(int value)
	{
		ballValue = value;
		GetComponent<SpriteRenderer>().sprite = GameManagerScript.singleton.ballSprites[value];
	}

	/// <summary>
	/// Slides the ball as the swipe settles its line; false, with nothing changed, when it can't move.
	/// </summary>
	public bool Move(MovementDirection direction)
	{
		Vector3 target;
		if (!FindDestination(direction, out target))
		{
			return false;
		}
		MoveToPosition(target);
		return true;
	}

	/// <summary>
	/// Whether a swipe in any direction would move or merge the ball; moves nothing.
	/// </summary>
	public bool TryMove()
	{
		Vector3 target;
		foreach (MovementDirection direction in Enum.GetValues(typeof(MovementDirection)))
		{
			if (FindDestination(direction, out target))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Slides the ball to the point; there it merges with the same-valued ball that stands on it.
	/// </summary>
	public void MoveToPosition(Vector3 position)
	{
		destination = position;
		currentPosition = position;
		isSliding = true;
		RefreshFreePositions();
	}

	// The line ahead of the ball is settled from its far end, on the board as it stood before the
	// swipe, so the order in which the balls are moved does not matter: each ball goes next to the
	// last one placed, or onto it when both hold the same value and that one has not merged yet.
	private bool FindDestination(MovementDirection direction, out Vector3 target)
	{
		GameManagerScript game = GameManagerScript.singleton;
		Vector3 step = game.GetDirectionPoint(transform.position, direction).normalized * pointDistance;
		var points = new List<Vector3>();
		var values = new List<int>();
		Vector3 position = transform.position;
		Collider2D point;
		while ((point = Physics2D.OverlapCircle(position + step, 0.1f, game.pointMask)) != null)
		{
			position = point.transform.position;
			points.Add(position);
			Collider2D ball = Physics2D.OverlapCircle(position, 0.1f, game.ballMask);
			values.Add(ball == null ? 0 : ball.GetComponent<BallScript>().ballValue);
		}
		values.Insert(0, ballValue);

		int slot = points.Count;
		int lastValue = 0;
		bool hasLastMerged = true;
		for (int i = values.Count - 1; i >= 0; i--)
		{
			if (values[i] == 0)
			{
				continue;
			}
			if (values[i] == lastValue && !hasLastMerged)
			{
				hasLastMerged = true;
			}
			else
			{
				slot--;
				lastValue = values[i];
				hasLastMerged = false;
			}
		}
		// The slot before the first point ahead is the ball's own.
		target = slot < 0 ? transform.position : points[slot];
		return slot >= 0;
	}

	private void MergeOnArrival()
	{
		GameManagerScript game = GameManagerScript.singleton;
		foreach (Collider2D other in Physics2D.OverlapCircleAll(destination, 0.1f, game.ballMask))
		{
			BallScript ball = other.GetComponent<BallScript>();
			if (ball != this && !ball.isSliding && ball.ballValue == ballValue)
			{
				Destroy(ball.gameObject);
				Destroy(gameObject);
				SoundManagerScript.singleton.PlaySound("ball");
				game.CreateNewBall(destination, ballValue + 1);
				return;
			}
		}
	}

	// The free list names exactly the points that no ball stands on or slides to.
	private static void RefreshFreePositions()
	{
		GameManagerScript game = GameManagerScript.singleton;
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		foreach (Transform point in game.points)
		{
			bool isTaken = false;
			foreach (GameObject ball in balls)
			{
				isTaken |= ball.GetComponent<BallScript>().currentPosition == point.position;
			}
			if (isTaken)
			{
				game.RemoveFreePosition(point.position);
			}
			else
			{
				game.AddFreePosition(point.position);
			}
		}
	}
}
