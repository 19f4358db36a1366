// The start: does the host's part. It builds the scene that the scripts look up, then reads commands
// from standard input until its end and prints the screen after each:
//   tap X Y     taps the screen at X, Y
//   tap TEXT    taps the middle of the button with that text
//   wait N      runs N frames
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Vectrosity;

/// <summary>
/// Builds the game's scene as a set of named GameObjects, then drives it frame by frame through
/// Engine and reports what each frame drew. Main starts the scene and prints the screen, then turns
/// each input line into taps or waits, echoing the command and printing the screen after each one
/// that ran. The tests use start, find and tap too, so each test begins from a freshly built scene.
/// Taps reach the game through Engine.tap. The screen is read back from Engine.drawn, the
/// VectorLines that are drawing, and the named objects.
/// </summary>
public static class Scene {

	// the scene of the game, built again by Application.LoadLevel(0)
	public static void build() {
		GameObject camera = new GameObject("Main Camera");
		CTRL ctrl = camera.AddComponent<CTRL>();
		Goo goo = camera.AddComponent<Goo>();
		goo.UI = new GUIStyle();
		goo.UIInverse = new GUIStyle();
		goo.UIPauseBtn = new GUIStyle();
		goo.UIPauseBtnInverse = new GUIStyle();
		goo.UIBlockButtonInverse = new GUIStyle();
		goo.UIRetryBtn = new GUIStyle();

		GameObject guy = new GameObject("Guy");
		guy.AddComponent<Guy>();
		guy.AddComponent<Collider>();
		guy.AddComponent<Renderer>();
		EnemyTrail trail = guy.AddComponent<EnemyTrail>();
		trail.guy = guy.transform;
		trail.lineStartColor = new Color(1f, 1f, 1f, 0f);
		trail.lineEndColor = new Color(1f, 1f, 1f, 1f);

		GameObject chaseRadius = new GameObject("ChaseRadius");
		chaseRadius.tag = "ChaseRadius";
		chaseRadius.AddComponent<Collider>().isTrigger = true;
		chaseRadius.GetComponent<Collider>().size = new Vector3(4f, 4f, 1f);

		ctrl.enemies = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			GameObject racer = new GameObject("Racer" + (i + 1));
			racer.layer = 10;
			// Racer1 starts at -3, 4.5, straight above Block1 at -3, 2.5. Racer2 starts at 3, 6,
			// above and to the left of Block2 at 3.5, 2.5.
			racer.transform.position = new Vector3(i == 0 ? -3f : 3f, i == 0 ? 4.5f : 6f, 0f);
			racer.AddComponent<AI>();
			EnemyTrailSelf racerTrail = racer.AddComponent<EnemyTrailSelf>();
			racerTrail.lineStartColor = new Color(1f, 0f, 0f, 0f);
			racerTrail.lineEndColor = new Color(1f, 0f, 0f, 1f);
			racer.AddComponent<Rigidbody>().isKinematic = true;
			racer.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 1f);
			racer.SetActive(false);
			ctrl.enemies[i] = racer;

			GameObject block = new GameObject("Block" + (i + 1));
			block.tag = "Block";
			block.layer = 10;
			block.transform.position = new Vector3(i == 0 ? -3f : 3.5f, 2.5f, 0f);
			block.AddComponent<Collider>().size = new Vector3(1f, 0.5f, 1f);
		}

		new GameObject("DirectionLeft").transform.position = new Vector3(-5f, 0f, 0f);
		new GameObject("DirectionRight").transform.position = new Vector3(5f, 0f, 0f);
		new GameObject("ScreenShadeMenu").AddComponent<Renderer>().enabled = false;
		new GameObject("Music").AddComponent<AudioSource>();
		new GameObject("SoundFX").AddComponent<AudioSource>();

		ctrl.THEBEAR = new GameObject("THEBEAR");
		ctrl.THEBEAR.AddComponent<Renderer>();
		ctrl.THEBEAR.SetActive(false);

		GameObject fps = new GameObject("FPS");
		fps.AddComponent<GUIText>();
		fps.AddComponent<FPS>();

		GameObject closeCall = new GameObject("CloseCall");
		closeCall.AddComponent<CloseCallTrigger>();
		closeCall.AddComponent<Collider>().isTrigger = true;
		closeCall.GetComponent<Collider>().size = new Vector3(2f, 2f, 1f);

		GameObject enemy = new GameObject("Enemy");
		enemy.transform.position = new Vector3(6f, 6f, 0f);
		enemy.AddComponent<Enemy>();
		enemy.AddComponent<Rigidbody>().isKinematic = true;
		enemy.AddComponent<Collider>();
	}

	// as the game starts: a fresh scene and its first frame
	public static void start() {
		Engine.loader = build;
		Engine.start();
		Engine.frame();
	}

	public static GameObject find(string name) {
		// First throws InvalidOperationException when no object has the name, and Main's
		// ArgumentException catch does not take it. When two objects share a name, the earliest in
		// Engine.objects wins.
		return Engine.objects.First(o => o.name == name);
	}

	// "X Y" taps that point, other text the middle of the button with that text; then a frame
	// takes the tap and the next one shows what it did
	public static void tap(string where) {
		string[] xy = where.Split(' ');
		// Exactly two words that both parse as numbers are a point, so a button whose text is two
		// numbers can't be tapped by its text. Anything else, such as "Play Game", is matched
		// against the drawn buttons.
		if (xy.Length == 2 && float.TryParse(xy[0], out float x) && float.TryParse(xy[1], out float y)) {
			Engine.tap = new Vector2(x, y);
		} else {
			var button = Engine.drawn.FirstOrDefault(d => d.kind == "button" && d.text == where);
			// A missing button is detected by a null text. The thrown message is what Main prints
			// in place of a screen.
			if (button.text == null) throw new ArgumentException("no button \"" + where + "\" on the screen");
			// The tap lands in the middle of the button: a rect at 100, 700 sized 200x100 gives a
			// tap at 200, 750.
			Engine.tap = new Vector2(button.rect.x + button.rect.width / 2f, button.rect.y + button.rect.height / 2f);
		}
		Engine.frame();
		Engine.frame();
	}

	public static string screen() {
		StringBuilder s = new StringBuilder();
		foreach (var d in Engine.drawn) {
			s.AppendLine(String.Format("{0} \"{1}\" at {2} {3} {4}x{5}", d.kind, d.text, d.rect.x, d.rect.y, d.rect.width, d.rect.height));
		}
		s.AppendLine("fps \"" + find("FPS").GetComponent<GUIText>().text + "\"");
		foreach (VectorLine line in VectorLine.drawing) {
			Vector3 at = line.vectorObject.transform.position;
			// Points are relative to the line's vectorObject, so its position is added back.
			// Last() throws if a drawing line has no points.
			s.AppendLine(String.Format("trail {0} points, newest {1}, oldest {2}", line.points3.Length, line.points3.Last() + at, line.points3[0] + at));
		}
		// F0 rounds the meters to a whole number, so 12.6 prints as 13.
		s.AppendLine(String.Format("meters {0:F0}", find("Main Camera").GetComponent<CTRL>().distance));
		foreach (string name in new[] { "Guy", "Racer1", "Racer2" }) {
			GameObject o = find(name);
			s.AppendLine(name + " at " + o.transform.position + (o.activeSelf ? "" : " inactive"));
		}
		return s.ToString();
	}

	static void Main() {
		start();
		Console.Write(screen());
		string command;
		while ((command = Console.ReadLine()) != null) {
			// Splitting into at most two parts keeps a button text with spaces whole: "tap Play
			// Game" gives "tap" and "Play Game".
			string[] words = command.Trim().Split(' ', 2);
			try {
				if (words[0] == "tap" && words.Length == 2) {
					tap(words[1]);
				} else if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out int frames)) {
					// A negative N parses but runs no frames, and a screen is still printed.
					for (int i = 0; i < frames; i++) Engine.frame();
				} else {
					Console.WriteLine("commands: tap X Y, tap TEXT, wait N");
					// Skipping here leaves out the echo and the screen, so only commands that ran
					// print one.
					continue;
				}
			} catch (ArgumentException e) {
				Console.WriteLine(e.Message);
				continue;
			}
			Console.WriteLine("> " + command);
			Console.Write(screen());
		}
	}
}
