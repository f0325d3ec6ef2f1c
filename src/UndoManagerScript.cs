/*
 * Keeps a stack of LastMove records for undo in a singleton component, which the getter creates on
 * a fresh GameObject when none exists yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class UndoManagerScript : MonoBehaviour
{
	private static UndoManagerScript _singleton;

	private GameObject _gameManager;

	private List<LastMove> moves;

	public static UndoManagerScript singleton
	{
		get
		{
			if (UndoManagerScript._singleton == null)
			{
				GameObject gameObject = new GameObject();
				UndoManagerScript._singleton = gameObject.AddComponent<UndoManagerScript>();
				gameObject.name = "UndoManagerScriptSingleton";
			}
			return UndoManagerScript._singleton;
		}
	}

	/// <summary>
	/// Must run before AddMove or GetLastMove, which use the list created here; calling it again
	/// discards all stored moves.
	/// </summary>
	public void Initialize(GameObject gameManager)
	{
		this._gameManager = gameManager;
		this.moves = new List<LastMove>();
	}

	public void AddMove(LastMove move)
	{
		this.moves.Add(move);
	}

	/// <summary>
	/// Pops the newest move, or returns null when none are stored.
	/// </summary>
	public LastMove GetLastMove()
	{
		if (this.moves.Count > 0)
		{
			LastMove result = this.moves[this.moves.Count - 1];
			this.moves.Remove(result);
			return result;
		}
		return null;
	}
}
