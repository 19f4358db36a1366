using System.Collections;
using Vectrosity;
using System.Collections.Generic;
using UnityEngine;

public class EnemyTrail : MonoBehaviour {

	private CircularBuffer<Vector3> buffer;
	private VectorLine line;

	private Vector3 point;
	private CTRL Ctrl;


    private float yStep;
	private float increment;
	

	public Transform guy;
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
		StartCoroutine(initLine());
	}

	IEnumerator initLine() {
		// creates a circularbuffer of type vector3, starting with 80 points.
	   	buffer = new CircularBuffer<Vector3>(maxPoints);
		yStep = 0.001f;
		increment = 0.18f;
		print("START THE LINE");

		// Every point starts at the same position, so the trail begins collapsed.
		for(int i = 0; i < maxPoints; ++i){
			point = new Vector3( guy.position.x, (guy.position.y + yStep), zed );
			buffer.Add(point);
		}

		float startWidth = 25;
		float endWidth = 3;
		// Segment 0 gets lineEndColor at alpha 0.7 and the widest width, 25.
		lineEndColor.a = 0.7f;
		Color startColor = lineEndColor;
        Color endColor = lineStartColor;
		// One width and one color per segment: 80 points give 79 segments.
		pathWidths = new float[maxPoints - 1];
        pathColors = new Color[maxPoints - 1];

		//creates the lineWidth and lineColors arrays:
		for(int i = 0; i < pathWidths.Length; i++) {
        	// t runs from 0 to 78/79, so the last width is about 3.28, not exactly 3.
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
		
		
		// Started by name so resetLine can stop it with StopCoroutine("CreateTrail").
		StartCoroutine("CreateTrail");
		lineDrawOk = true;
		yield return null;
	}//initLine

	public void resetLine() {
		line.StopDrawing3DAuto();
		StopCoroutine("CreateTrail");
		// Also stops a pending lineResetDelay or initLine, so repeated resets schedule only one
		// rebuild.
		StopAllCoroutines();
		VectorLine.Destroy(ref line);
		StartCoroutine(lineResetDelay()); //waits 0.1 seconds before rebuilding the line
	}

	IEnumerator lineResetDelay()
    {
        // The line stays destroyed during this delay, and CreateTrail is already stopped.
        yield return new WaitForSeconds(0.1f);
		StartCoroutine(initLine());
		yield return null;
    }


	IEnumerator CreateTrail(){
		bool running = true;
		while(running) {
			if(!Ctrl.gameIsPaused && lineDrawOk) {
				// Per frame, not per second: a boarderSpeed of 13 moves 0.2 units each frame.
				increment = Ctrl.boarderSpeed / 65;
				// yStep falls by the same amount the line object rises, so the two cancel. New
				// points land at guy's height while older points scroll up.
				yStep = yStep - increment; //moves the start position only
				point = new Vector3( guy.position.x, (guy.position.y + yStep), zed );
				buffer.Add(point);

				//we are moving the line in the y direction only.
				Vector3 pos = line.vectorObject.transform.position;
				pos.y = pos.y + increment;
				line.vectorObject.transform.position = pos;

				// The whole buffer is copied into the line every frame.
				line.points3 = buffer.ToArray(); //tells the line everywhere the points are
				
			}
			yield return null;
		}
	}
}
