using UnityEngine;

public class FPS : MonoBehaviour {
	
	public float updateInterval = 0.5F;
     
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

	// Use this for initialization
	void Start () {
		// GUIText uses viewport coordinates, so (1, 1) is the top-right corner.
		transform.position = new Vector3(1f, 1f, 0f);
		if( !guiText )
        {
            Debug.Log ("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }

		timeleft = updateInterval;  
	}//Start

	// Update is called once per frame
	void Update () {
		timeleft -= Time.deltaTime;
		// Averages per-frame rates: frames of 0.02s and 0.025s give (50 + 40) / 2 = 45. A
		// timeScale of 0 reads 0.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0 ){
            // display two fractional digits (f2 format)
            float fps = accum/frames;
            string format = System.String.Format("{0:F2} FPS",fps);
            GetComponent<GUIText>().text = format;

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
	}//Update
}
