using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
	[Fact]
	public void ReplayDataGroupsAdjacentMovesAndKeepsThemOverAShortRecording()
	{
		var data = new ReplayData();
		data.AddMove(false, Vector3.zero, Vector3.zero);
		data.AddMove(true, Vector3.zero, new Vector3(1f, 0f, 0f));
		data.AddMove(false, Vector3.zero, new Vector3(2f, 0f, 0f));
		data.AddMove(true, Vector3.zero, Vector3.zero);
		Assert.Equal(new[] { 1, 2, 1, 0 }, Enumerable.Range(0, 4).Select(_ => data.GetNextMoves().Count));

		PlayerPrefs.DeleteAll();
		// A stored recording of one move leaves the moves in place, rewound.
		PlayerPrefsX.SetIntArray("ReplayGroups", new[] { 1 });
		PlayerPrefsX.SetVector3Array("ReplayStartPositions", new[] { Vector3.zero });
		PlayerPrefsX.SetVector3Array("ReplayDestinations", new[] { Vector3.zero });
		data.LoadData();
		Assert.Equal(new[] { 0, 1, 1, 2 }, data.Groups);
		Assert.True(data.GetNextMoves()[0].IsSpawn);
	}
}
