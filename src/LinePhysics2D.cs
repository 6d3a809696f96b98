using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns pointer strokes into physical lines under this transform. A stroke is recorded while the
/// pointer is held; on release a stroke of two or more points becomes a body with one box collider
/// per segment, and lineCount goes up.
/// </summary>
public class LinePhysics2D : MonoBehaviour {
	/// <summary>
	/// Lines made so far; the level's stars are judged by it.
	/// </summary>
	public int lineCount;
	public float minPointDistance = 10f;
	public float lineWidth = 10f;

	private List<Vector2> stroke = new List<Vector2>();
	private bool drawing;

	void Update () {
		if (Input.GetMouseButton(0)) {
			Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (!drawing) {
				drawing = true;
				stroke.Clear();
				stroke.Add(point);
			} else if ((point - stroke[stroke.Count - 1]).magnitude >= minPointDistance) {
				stroke.Add(point);
			}
		} else if (drawing) {
			drawing = false;
			if (stroke.Count >= 2) {
				createLine(stroke);
			}
			stroke.Clear();
		}
	}

	public bool isLineDrawing () {
		return drawing;
	}

	void createLine (List<Vector2> points) {
		// Built in this transform's space, so the colliders follow its scale.
		Vector2[] localPoints = new Vector2[points.Count];
		for (int i = 0; i < points.Count; i++) {
			localPoints[i] = transform.InverseTransformPoint(points[i]);
		}

		GameObject line = new GameObject("Line " + (lineCount + 1));
		line.transform.SetParent(transform, false);
		line.transform.localPosition = localPoints[0];
		line.AddComponent<Rigidbody2D>();

		for (int i = 1; i < localPoints.Length; i++) {
			Vector2 from = localPoints[i - 1] - localPoints[0];
			Vector2 to = localPoints[i] - localPoints[0];
			Vector2 direction = to - from;

			GameObject segment = new GameObject("Segment " + i);
			segment.transform.SetParent(line.transform, false);
			segment.transform.localPosition = (from + to) / 2;
			segment.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
			// The width is added to the length so that neighbouring segments overlap at the joints.
			BoxCollider2D box = segment.AddComponent<BoxCollider2D>();
			box.size = new Vector2(direction.magnitude + lineWidth, lineWidth);
		}

		lineCount++;
	}
}
