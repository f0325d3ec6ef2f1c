/*
 * Records moves in order for a replay, tags each with a group number, saves and restores three
 * parallel lists through PlayerPrefsX, and plays them back one group at a time. AddMove appends to
 * all three lists together, so index i in each list describes the same move. LoadData resets the
 * playback cursor, after which repeated GetNextMoves calls walk the lists forward.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReplayData
{
	/// <summary>
	/// Last group number handed out; it starts at 0, so the first AddMove with newGroup true tags
	/// its move 1.
	/// </summary>
	private int groupId = 0;

	private int currentMoveIndex = 0;

	public ReplayData()
	{
		this.groupId = 0;
		this._groups = new List<int>();
		this._startPositions = new List<Vector3>();
		this._destinations = new List<Vector3>();
	}

	private List<Vector3> _startPositions { get; set; }

	private List<Vector3> _destinations { get; set; }

	private List<int> _groups { get; set; }

	public Vector3[] StartPositions
	{
		get
		{
			return this._startPositions.ToArray();
		}
	}

	public Vector3[] Destinations
	{
		get
		{
			return this._destinations.ToArray();
		}
	}

	public int[] Groups
	{
		get
		{
			return this._groups.ToArray();
		}
	}

	internal void AddMove(bool newGroup, Vector3 startPosition, Vector3 destination)
	{
		if (newGroup)
		{
			this.groupId++;
		}
		this._groups.Add(this.groupId);
		this._startPositions.Add(startPosition);
		this._destinations.Add(destination);
	}

	internal void SaveData()
	{
		PlayerPrefsX.SetIntArray("ReplayGroups", this.Groups);
		PlayerPrefsX.SetVector3Array("ReplayStartPositions", this.StartPositions);
		PlayerPrefsX.SetVector3Array("ReplayDestinations", this.Destinations);
		PlayerPrefs.Save();
	}

	internal void LoadData()
	{
		int[] groups = PlayerPrefsX.GetIntArray("ReplayGroups", 0, 0);
		Vector3[] startPositions = PlayerPrefsX.GetVector3Array("ReplayStartPositions", Vector3.zero, 0);
		Vector3[] destinations = PlayerPrefsX.GetVector3Array("ReplayDestinations", Vector3.zero, 0);
		// A saved replay with fewer than two start positions is ignored, and the current lists are
		// kept.
		if (startPositions.Length > 1)
		{
			this._groups = new List<int>(groups);
			this._startPositions = new List<Vector3>(startPositions);
			this._destinations = new List<Vector3>(destinations);
		}
		this.groupId = 0;
		this.currentMoveIndex = 0;
	}

	internal List<Move> GetNextMoves()
	{
		List<Move> result = new List<Move>();
		if (this.currentMoveIndex < this._groups.Count)
		{
			// Collects the run of consecutive moves sharing this group number: for groups [1,1,2]
			// the first call returns two moves, the next call one, and any later call an empty
			// list.
			int groupAtCursor = this._groups[this.currentMoveIndex];
			do
			{
				result.Add(new Move
				{
					startPosition = this._startPositions[this.currentMoveIndex],
					destination = this._destinations[this.currentMoveIndex]
				});
				this.currentMoveIndex++;
			}
			while (this.currentMoveIndex < this._groups.Count && this._groups[this.currentMoveIndex] == groupAtCursor);
		}
		return result;
	}
}
public class Move
{
	public Vector3 startPosition { get; set; }

	public Vector3 destination { get; set; }

	public bool IsSpawn
	{
		get
		{
			// Unity's Vector3 equality is approximate, so a move whose ends nearly coincide also
			// counts as a spawn.
			return this.startPosition == this.destination;
		}
	}
}
