/*
 * Tests the prompts and menus around a run: the rating prompt, the bear prompt and its purchase, a
 * purchase reported by hand, muting, the Main Menu reload, the help page and the frame counter.
 * Each test drives the scene only through taps and waits of whole frames.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play {

	const string rating = "We hope you're enjoying the mountain. Would you like to leave a review for other skiers?";

	// the run that is counted as runCount ends and the retry button is tapped
	void retryAfterRun(int runCount) {
		// RunCount is set one short because the crash that follows adds one: retryAfterRun(33)
		// stores 32, and the crash makes it 33.
		PlayerPrefs.SetInt("RunCount", runCount - 1);
		// Racer1 on the Guy, then two frames, so the collision can end the run before retry is
		// tapped.
		put("Racer1", 0f, 0f);
		wait(2);
		retry();
	}

	[Fact]
	public void theRatingPromptComesAtRun33UntilAReviewIsLeft() {
		Scene.tap("Play Game");
		retryAfterRun(33);
		Assert.True(shows(rating) && shows("Nah"));
		Scene.tap("Leave a review");
		Assert.Equal(1, PlayerPrefs.GetInt("alreadyRated"));
		Assert.Equal("https://play.google.com/store/apps/details?id=com.example.game", Application.openedURL);
		Scene.tap("Nah");
		Assert.False(ctrl.crashing || shows(rating));
		// With alreadyRated set, run 66 brings no rating prompt back.
		retryAfterRun(66);
		Assert.False(ctrl.crashing || shows(rating));
	}

	[Fact]
	public void theBearPromptBuysTheBearWhichBillingLeavesUnpaid() {
		Scene.tap("Play Game");
		retryAfterRun(25);
		Assert.True(shows("Play as a bear?"));
		Scene.tap("No Thanks");
		Assert.False(ctrl.crashing || shows("Play as a bear?"));
		retryAfterRun(50);
		Scene.tap("Unlock Bear");
		Assert.False(ctrl.crashing || shows("Play as a bear?"));
		// Billing here answers every purchase with a failure, so the bear stays locked.
		Assert.Equal(0, PlayerPrefs.GetInt("UnlockedBear"));
		Assert.False(ctrl.playAsBEAR);
		// Options' "Bear?" asks billing too, and the run restarts
		wait(30);
		Scene.tap("60 60");
		Scene.tap("540 625");
		Assert.Equal(0f, ctrl.distance);
		Assert.False(ctrl.playAsBEAR);
	}

	[Fact]
	public void aReportedPurchaseUnlocksTheBearAndOptionsTogglesIt() {
		Scene.tap("Play Game");
		// Reports a completed purchase of thebear, which unlocks the bear and switches it on at
		// once.
		GoogleIABManager.purchaseSucceeded("thebear");
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockedBear"));
		Assert.True(ctrl.playAsBEAR && ctrl.THEBEAR.activeSelf);
		Assert.False(Scene.find("Guy").renderer.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("PlayingAsBear"));
		// no bear prompt once the bear is unlocked
		retryAfterRun(25);
		Assert.False(ctrl.crashing || shows("Play as a bear?"));
		Scene.tap("60 60");
		Scene.tap("Off");
		Assert.False(ctrl.playAsBEAR || ctrl.THEBEAR.activeSelf);
		Assert.True(Scene.find("Guy").renderer.enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("PlayingAsBear"));
	}

	[Fact]
	public void optionsMuteTheAudioAndMainMenuLoadsAFreshScene() {
		Scene.tap("Options");
		Scene.tap("On");
		Assert.True(Scene.find("Music").GetComponent<AudioSource>().mute && Scene.find("SoundFX").GetComponent<AudioSource>().mute);
		Scene.tap("Off");
		Assert.False(Scene.find("Music").GetComponent<AudioSource>().mute || Scene.find("SoundFX").GetComponent<AudioSource>().mute);
		Scene.tap("Back");
		Assert.True(shows("Play Game"));
		Scene.tap("Play Game");
		Scene.tap("60 60");
		GameObject camera = Scene.find("Main Camera");
		Scene.tap("Main Menu");
		// Main Menu loads the scene again, so a new Main Camera replaces the old one, and time
		// runs again even though the run was paused.
		Assert.NotSame(camera, Scene.find("Main Camera"));
		Assert.True(shows("Play Game") && Time.timeScale == 1f);
	}

	[Fact]
	public void howToPlayShowsTheHelp() {
		Scene.tap("How to Play");
		Assert.True(shows("Tap left or right to carve") && shows("Hold taps to carve harder") && shows("Double tap to jump"));
		Scene.tap("Back");
		Assert.True(shows("Play Game"));
	}

	[Fact]
	public void theFpsCounterShowsTheRateAndNeedsAGuiText() {
		wait(30);
		// Each frame here lasts 1/60 s, so after thirty frames the counter reads exactly 60.
		Assert.Equal("60.00 FPS", Scene.find("FPS").GetComponent<GUIText>().text);
		FPS alone = new GameObject("alone").AddComponent<FPS>();
		wait(1);
		// An FPS with no GUIText beside it turns itself off after its first frame.
		Assert.False(alone.enabled);
	}
}
