using UnityEngine;

public class CloseCallTrigger : MonoBehaviour {

	private CTRL Ctrl;

	// Use this for initialization
	void Start () {
		// Needs an active object named "Main Camera" with CTRL, or Start throws.
		Ctrl = GameObject.Find("Main Camera").GetComponent<CTRL>();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider col) {
	}
}
