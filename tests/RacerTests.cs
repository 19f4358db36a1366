using UnityEngine;
using Vectrosity;
using Xunit;

public class RacerTests : Play {

	public RacerTests() {
		Scene.tap("Play Game");
	}

	[Fact]
	public void aRacerTurnsAwayFromTheBlockItsRaysSeeAndFollowsTheGuyWhenSafe() {
		put("Racer2", 10f, 10f);
		// Block1 lies under Racer1's left near ray: it turns right
		wait(10);
		Assert.True(at("Racer1").x > -2.6f);
		// nothing below: back toward the Guy
		put("Racer1", -5f, 10f);
		wait(2);
		Assert.True(at("Racer1").x > -4.95f);
		// under the right near ray only: it turns left
		put("Racer1", -3.6f, 4.5f);
		wait(10);
		Assert.True(at("Racer1").x < -3.75f);
		// seen by the direct-down ray alone: the last direction, left, again
		put("Racer1", -5f, 10f);
		wait(2);
		put("Racer1", -3f, 8.6f);
		wait(10);
		Assert.True(at("Racer1").x < -3.3f);
		// a block seen by the far right ray alone lies to the right: it turns left, away from it
		put("Racer1", -5f, 10f);
		wait(60);
		put("Block1", -4.1f, 9.2f);
		put("Racer1", -5f, 10f);
		wait(10);
		Assert.True(at("Racer1").x < -5f);
	}

	[Fact]
	public void aRacerInTheChaseRadiusPursuesTheGuy() {
		put("Racer1", 1f, 3f);
		wait(60);
		Assert.True(at("Racer1").y > 2.6f);
		put("Racer1", 1f, 1.9f);
		wait(60);
		Assert.True(at("Racer1").y < 1.5f);
	}

	[Fact]
	public void aCrashedRacerGoesBackUpIsPutAwayAndComesBackOnTheNextRun() {
		AI racer = Scene.find("Racer2").GetComponent<AI>();
		put("Racer2", 3.5f, 2.5f);
		wait(2);
		Assert.True(racer.hasCrashed);
		Assert.False(racer.rigidbody.isKinematic);
		Assert.True(at("Racer2").y > 2.6f);
		wait(240);
		Assert.False(racer.gameObject.activeSelf);
		Assert.Equal(2, VectorLine.drawing.Count);
		// the Guy crashes, and the retry sends the racer out again with its trail
		put("Racer1", 0f, 0f);
		wait(2);
		retry();
		Assert.True(racer.gameObject.activeSelf);
		Assert.False(racer.hasCrashed);
		Assert.Equal(3f, at("Racer2").x, 1);
		wait(7);
		Assert.Equal(3, VectorLine.drawing.Count);
		// a racer that crashed just before a retry stays out in the new run
		put("Racer1", -3f, 2.5f);
		put("Racer2", 0f, 0f);
		wait(2);
		retry();
		wait(240);
		Assert.True(Scene.find("Racer1").activeSelf);
	}

	[Fact]
	public void theSimpleEnemyIsPutAwayWhenItTouchesLayer10() {
		put("Block2", 6f, 6f);
		wait(1);
		Assert.False(Scene.find("Enemy").activeSelf);
	}

	[Fact]
	public void theCloseCallTriggerLetsTheRunGoOn() {
		put("Racer1", 0f, 0.9f);
		wait(1);
		Assert.False(ctrl.crashing);
	}

	[Fact]
	public void aRacersTrailKeepsItsLast80PointsStopsWhenItCrashesAndRebuildsOnReset() {
		wait(60);
		// the Guy's trail is made first, then Racer1's
		VectorLine line = VectorLine.drawing[1];
		Assert.Equal(80, line.points3.Length);
		Assert.Equal(25f, line.widths[0]);
		Assert.Equal(3.28f, line.widths[78], 2);
		Assert.Equal(at("Racer1").y, line.points3[79].y + line.vectorObject.transform.position.y, 1);
		Assert.True(line.points3[0].y + line.vectorObject.transform.position.y > at("Racer1").y + 10f);
		put("Racer1", -3f, 2.5f);
		wait(2);
		Vector3 newest = line.points3[79];
		wait(10);
		Assert.Equal(newest, line.points3[79]);
		ctrl.lineResetListener = true;
		wait(1);
		Assert.DoesNotContain(line, VectorLine.drawing);
		Assert.False(ctrl.lineResetListener);
		wait(7);
		Assert.Equal(3, VectorLine.drawing.Count);
	}

	[Fact]
	public void theBufferKeepsTheNewestItemsOldestFirstWhenItWraps() {
		CircularBuffer<int> buffer = new CircularBuffer<int>(3);
		for (int i = 1; i <= 5; i++) buffer.Add(i);
		Assert.Equal(new[] { 3, 4, 5 }, buffer.ToArray());
	}
}
