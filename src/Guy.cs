/*
 * Reports a crash to the CTRL on the main camera when this object collides with anything on layer
 * 10.
 */
using UnityEngine;

public class Guy : MonoBehaviour {
	CTRL Ctrl;

	// Use this for initialization
	void Start () {
		Ctrl = GameObject.Find("Main Camera").GetComponent<CTRL>();
	}

  void OnCollisionEnter(Collision collision) {
    if (collision.gameObject.layer==10) {
      Ctrl.crashTime();
    }
  }
}
