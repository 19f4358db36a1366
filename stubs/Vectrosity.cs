// Stand-in for the Vectrosity line renderer, which can't be had here. A VectorLine keeps its name,
// points, colours and widths, whether it is drawing, and the GameObject that the trail scripts move;
// nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity {

	public enum Joins { Fill }

	public class VectorLine {
		// the lines that are drawing, for the host to read
		public static List<VectorLine> drawing = new List<VectorLine>();
		public string name;
		public Vector3[] points3;
		public Color[] colors;
		public float[] widths;
		public bool smoothWidth;
		public Joins joins;
		public GameObject vectorObject;

		public VectorLine(string name, Vector3[] points, Color[] colors, Material material, float width) {
			this.name = name;
			points3 = points;
			this.colors = colors;
			widths = new float[points.Length - 1];
			for (int i = 0; i < widths.Length; i++) widths[i] = width;
			vectorObject = new GameObject(name);
		}

		public void SetWidths(float[] lineWidths) {
			widths = lineWidths;
		}

		public void SetColors(Color[] lineColors) {
			colors = lineColors;
		}

		public void Draw3DAuto() {
			drawing.Add(this);
		}

		public void StopDrawing3DAuto() {
			drawing.Remove(this);
		}

		public static void Destroy(ref VectorLine line) {
			if (line == null) return;
			line.StopDrawing3DAuto();
			Engine.objects.Remove(line.vectorObject);
			line = null;
		}
	}
}
