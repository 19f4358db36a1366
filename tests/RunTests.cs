using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the start's scene afresh, with empty PlayerPrefs, and plays it as a player would.
public class RunTests {

	protected CTRL ctrl;

	public RunTests() {
		Scene.start();
		ctrl = Scene.find("Main Camera").GetComponent<CTRL>();
	}

	protected static void wait(int frames) {
		for (int i = 0; i < frames; i++) Engine.frame();
	}

	protected static bool shows(string text) {
		return Engine.drawn.Any(d => d.text == text);
	}

	// plays until a racer reaches the Guy, then taps nothing
	protected void playToCrash() {
		Scene.tap("Play Game");
		for (int i = 0; i < 3000 && !ctrl.crashing; i++) Engine.frame();
		Engine.frame();
	}

	protected static void retry() {
		Scene.tap("540 760");
	}

	[Fact]
	public void aRunEndsInTheCrashScreenWithItsMetersAndRecord() {
		playToCrash();
		Assert.True(ctrl.finalJourneyScore > 50);
		Assert.True(shows(ctrl.finalJourneyScore + " meters"));
		Assert.True(shows("Personal record: "));
		Assert.Equal(ctrl.finalJourneyScore, PlayerPrefs.GetInt("LocalHighScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("RunCount"));
		Assert.False(Engine.drawn.Any(d => d.rect.x == 0 && d.rect.y == 0));
	}
}
