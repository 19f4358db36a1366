using UnityEngine;
using System.Collections;

// The game controller on "Main Camera": starts and restarts the runs, counts the meters, ends a run
// when the boarder crashes, pauses, and wakes the bear.
public class CTRL : MonoBehaviour {

	public float boarderSpeed;
	public bool gameIsPaused;
	public bool lineResetListener;
	public bool controlsDesktop;
	public int finalJourneyScore;
	public bool crashing;
	public bool playAsBEAR;
	public GameObject THEBEAR;
	// the racers; inactive until a run begins, so the scene hands them in
	public GameObject[] enemies;
	// meters run in this run
	public float distance;

	private bool running;
	private Vector3[] enemyStarts;
	private Goo goo;
	private EnemyTrail guyTrail;
	private Renderer guyRenderer;

	void Start () {
		goo = GetComponent<Goo>();
		GameObject guy = GameObject.Find("Guy");
		guyTrail = guy.GetComponent<EnemyTrail>();
		guyRenderer = guy.renderer;
		enemyStarts = new Vector3[enemies.Length];
		for (int i = 0; i < enemies.Length; i++) {
			enemyStarts[i] = enemies[i].transform.position;
		}
	}

	void Update () {
		if (running && !gameIsPaused) {
			distance += boarderSpeed * Time.deltaTime;
		}
	}

	public IEnumerator startGame(bool restart) {
		boarderSpeed = 13;
		distance = 0;
		crashing = false;
		running = true;

		// send the racers out again from where they started; one still falling from a crash is not
		// put away during the new run
		for (int i = 0; i < enemies.Length; i++) {
			AI ai = enemies[i].GetComponent<AI>();
			ai.StopAllCoroutines();
			enemies[i].transform.position = enemyStarts[i];
			enemies[i].rigidbody.isKinematic = true;
			enemies[i].rigidbody.useGravity = false;
			enemies[i].rigidbody.velocity = Vector3.zero;
			enemies[i].SetActive(true);
			ai.enemyInit();
		}

		if (restart) {
			lineResetListener = true;
			guyTrail.resetLine();
		}
		yield return null;
	}

	public void restartRun() {
		StartCoroutine(startGame(true));
	}

	// once per run
	public void crashTime() {
		if (!running) {
			return;
		}
		running = false;
		crashing = true;
		boarderSpeed = 0;
		finalJourneyScore = (int)distance;
		if (finalJourneyScore > PlayerPrefs.GetInt("LocalHighScore")) {
			PlayerPrefs.SetInt("LocalHighScore", finalJourneyScore);
		}
		PlayerPrefs.SetInt("RunCount", PlayerPrefs.GetInt("RunCount") + 1);
		goo.crashTimeGUI();
	}

	// Goo has already flipped gameIsPaused
	public void pauseToggle(bool paused) {
		Time.timeScale = paused ? 0f : 1f;
	}

	// the bear takes the boarder's place
	public void awakeBear(bool awake) {
		guyRenderer.enabled = !awake;
	}
}
