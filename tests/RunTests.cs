/*
 * Tests a run from the main menu to the crash screen: meters counted at the boarder's speed,
 * racers sent out, the score and record kept in PlayerPrefs across retries, a second crash
 * ignored, and pause freezing both the meters and the trail.
 */
using UnityEngine;
using Vectrosity;
using Xunit;

public class RunTests : Play {

	// puts Racer1 on the Guy
	void crash() {
		put("Racer1", 0f, 0f);
		wait(2);
	}

	[Fact]
	public void theGameStartsOnTheMainMenu() {
		Assert.True(shows("Play Game") && shows("How to Play") && shows("Options"));
		Assert.False(Scene.find("Racer1").activeSelf);
	}

	[Fact]
	public void playGameStartsARunThatCountsMetersAndSendsTheRacersOut() {
		Scene.tap("Play Game");
		wait(60);
		Assert.Equal(13f, ctrl.boarderSpeed);
		// Sixty frames at 13 m/s, each 1/60 s long, add 13 meters.
		Assert.Equal(13f, ctrl.distance, 0);
		Assert.True(Scene.find("Racer1").activeSelf && Scene.find("Racer2").activeSelf);
		Assert.True(shows(""));
		VectorLine guyTrail = VectorLine.drawing[0];
		Assert.True(guyTrail.points3[0].y + guyTrail.vectorObject.transform.position.y > 10f);
	}

	[Fact]
	public void aRunEndsInTheCrashScreenWithItsMetersAndRecord() {
		playToCrash();
		Assert.True(ctrl.finalJourneyScore > 50);
		Assert.True(shows(ctrl.finalJourneyScore + " meters"));
		Assert.True(shows("Personal record: "));
		Assert.Equal(ctrl.finalJourneyScore, PlayerPrefs.GetInt("LocalHighScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("RunCount"));
		Assert.DoesNotContain(Engine.drawn, d => d.rect.x == 0 && d.rect.y == 0);
	}

	[Fact]
	public void retryStartsANewRunAndTheRecordKeepsTheBest() {
		playToCrash();
		int record = ctrl.finalJourneyScore;
		retry();
		Assert.False(ctrl.crashing);
		// Retry puts Racer1 back at its starting x of -3.
		Assert.Equal(-3f, at("Racer1").x, 1);
		wait(60);
		crash();
		// a second racer on the Guy in the same run counts nothing
		put("Racer2", 0f, 0f);
		wait(2);
		// A little over 60 frames at 13 m/s is just over 13 meters, which the int cast cuts to 13;
		// this lower score leaves the record alone.
		Assert.Equal(13, ctrl.finalJourneyScore);
		Assert.Equal(record, PlayerPrefs.GetInt("LocalHighScore"));
		Assert.True(shows("13 meters") && shows(record + " meters"));
		Assert.Equal(2, PlayerPrefs.GetInt("RunCount"));
	}

	[Fact]
	public void thePauseButtonStopsTheRunAndResumesIt() {
		Scene.tap("Play Game");
		Scene.tap("60 60");
		float distance = ctrl.distance;
		VectorLine guyTrail = VectorLine.drawing[0];
		float trail = guyTrail.vectorObject.transform.position.y;
		wait(30);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(ctrl.gameIsPaused && shows("Paused"));
		// With timeScale at 0, each frame's deltaTime is 0, so neither the meters nor the trail
		// move.
		Assert.Equal(distance, ctrl.distance);
		Assert.Equal(trail, guyTrail.vectorObject.transform.position.y);
		Scene.tap("60 60");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(ctrl.gameIsPaused || shows("Paused"));
		wait(30);
		Assert.True(ctrl.distance > distance);
	}
}
