using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the start's scene afresh, with empty PlayerPrefs, and plays it as a player would.
public class Play {

	protected CTRL ctrl;

	public Play() {
		Scene.start();
		ctrl = Scene.find("Main Camera").GetComponent<CTRL>();
	}

	protected static void wait(int frames) {
		for (int i = 0; i < frames; i++) Engine.frame();
	}

	protected static bool shows(string text) {
		return Engine.drawn.Any(d => d.text == text);
	}

	protected static Vector3 at(string name) {
		return Scene.find(name).transform.position;
	}

	protected static void put(string name, float x, float y) {
		Scene.find(name).transform.position = new Vector3(x, y, 0f);
	}

	// plays until a racer reaches the Guy
	protected void playToCrash() {
		Scene.tap("Play Game");
		for (int i = 0; i < 3000 && !ctrl.crashing; i++) Engine.frame();
		Engine.frame();
	}

	protected static void retry() {
		Scene.tap("540 760");
	}
}
