using UnityEngine;

public class Enemy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision) {
        // Only contact with objects on layer 10 crashes this enemy.
        if (collision.gameObject.layer == 10)
        {
			crash();
        }
    }

	void crash () {
		print("ENEMY DOWN!");
		this.rigidbody.useGravity = true;
		this.rigidbody.isKinematic = false;
		// Deactivating hides the enemy and stops its physics.
		this.gameObject.SetActive(false);
	}
}
