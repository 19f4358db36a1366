using System.Collections;
using Vectrosity;
using System.Collections.Generic;
using UnityEngine;
 
public class EnemyTrailSelf : MonoBehaviour
{

	private CircularBuffer<Vector3> buffer;
	private VectorLine line;

	private Vector3 point;
	private CTRL Ctrl;
	private AI Ai;


    private float yStep;
	private float increment;
	

	Transform enemy;
	public Material lineMaterial;
	private int maxPoints = 80;
	private float zed = 1f;
	private float[] pathWidths;
	private Color[] pathColors;
	public Color lineStartColor;
	public Color lineEndColor;
	public bool lineDrawOk;
	

	// Use this for initialization
    void Start()
    {
		Ctrl = GameObject.Find("Main Camera").GetComponent<CTRL>();
		Ai = this.GetComponent<AI>();

		// The trail follows this object.
		enemy = this.gameObject.transform;

		StartCoroutine(initLine());
	}

	// A racer put away after its crash lost the pending rebuild of its trail; it rebuilds as it comes back.
	void OnEnable() {
		if(lineDrawOk && line == null) StartCoroutine(initLine());
	}

	void Update() {
		// CTRL holds one shared flag, and the first instance that sees it clears it. With several
		// trails, only one resets per request.
		if(Ctrl.lineResetListener) {
			resetLine();
			Ctrl.lineResetListener = false;
		}
	}

	IEnumerator initLine() {
		// creates a circularbuffer of type vector3, starting with 80 points.
	   	buffer = new CircularBuffer<Vector3>(maxPoints);
		yStep = 0.001f;
		increment = 0.18f;
		print("START THE LINE");
		for(int i = 0; i < maxPoints; ++i){
			point = new Vector3( enemy.position.x, (enemy.position.y + yStep), zed );
			buffer.Add(point);
		}

		float startWidth = 25;
		float endWidth = 3;
		lineEndColor.a = 0.7f;
		Color startColor = lineEndColor;
        Color endColor = lineStartColor;
		pathWidths = new float[maxPoints - 1];
        pathColors = new Color[maxPoints - 1];

		//creates the lineWidth and lineColors arrays:
		for(int i = 0; i < pathWidths.Length; i++) {
        	float t = i/(float)pathWidths.Length;
            float lineSize = Mathf.Lerp(startWidth, endWidth, t);
			Color blendColor = Color.Lerp(startColor, endColor, t);
			pathWidths[i] = lineSize;
			pathColors[i] = blendColor;
        }

		//creates the initial line with the position buffer, widths and colors
		line = new VectorLine("Trail", buffer.ToArray(), pathColors, null, 7.0f);

		line.smoothWidth = true;
		line.joins = Joins.Fill;
		line.SetWidths(pathWidths);
		line.SetColors(pathColors);
		line.Draw3DAuto();
		StartCoroutine("CreateTrail");
		lineDrawOk = true;
		yield return null;
	}//initLine

	public void resetLine() {
		print(" WE HAVE RESET THE LINE");
		// A lineResetDelay that is already pending keeps running, so each call schedules its own
		// rebuild.
		StopCoroutine("CreateTrail");
		VectorLine.Destroy(ref line);
		StartCoroutine(lineResetDelay()); //waits 0.1 seconds before rebuilding the line
	}

	IEnumerator lineResetDelay()
    {
        yield return new WaitForSeconds(0.1f);
		StartCoroutine(initLine());
		yield return null;
    }


	IEnumerator CreateTrail(){
		bool running = true;
		while(running) {
			if(!Ctrl.gameIsPaused && lineDrawOk) {

				increment = Ctrl.boarderSpeed / 65;
				// yStep keeps advancing even after a crash, so points added later still land at
				// the racer's height.
				yStep = yStep - increment; //moves the start position only

				// A crashed racer adds no points, but the existing trail keeps scrolling up with
				// the course.
				if(Ai.hasCrashed){
					print("LINE HERE BUT NOT MOVING");

					//we are moving the line in the y direction only.
					Vector3 pos = line.vectorObject.transform.position;
					pos.y = pos.y + increment;
					line.vectorObject.transform.position = pos;

				} else {
					point = new Vector3( enemy.position.x, (enemy.position.y + yStep), zed );
					buffer.Add(point);
					print("is this happening?");

					//we are moving the line in the y direction only.
					Vector3 pos = line.vectorObject.transform.position;
					pos.y = pos.y + increment;
					line.vectorObject.transform.position = pos;
				}

				// The whole buffer is copied into the line every frame.
				line.points3 = buffer.ToArray(); //tells the line everywhere the points are
				
			}
			yield return null;
		}
		

	}
}
