using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fishing line from the pole end to the float, as a chain of pointCount points worked out by
/// Verlet steps: each point keeps its speed, falls by gravity, and neighbours are pulled back to
/// their segment length. tensionReversed is how tight the line is: at 1 it runs straight, lower
/// values leave that much more line out, so it sags. The first point always sits on the pole end;
/// the last sits on the float while isLineEndFixed, otherwise it hangs free.
/// </summary>
public class FishLine : MonoBehaviour
{
	public class Point
	{
		public Vector3 pos;
		public Vector3 prevPos;
	}

	public int pointCount = 10;
	public Vector3 gravity = new Vector3(0f, -0.04f, 0f);
	public float tensionReversed = 1f;
	public bool isLineEndFixed;
	[HideInInspector]
	public List<Point> points = new List<Point>();

	const int CONSTRAINT_STEPS = 8;
	const float DAMPING = 0.98f;

	FishingControl fishing;
	LineRenderer lineRenderer;

	void Awake()
	{
		// The line is drawn by a LineRenderer on the same object.
		lineRenderer = GetComponent<LineRenderer>();
	}

	void Update()
	{
		if (fishing == null)
			fishing = FindObjectOfType<FishingControl>();
		if (fishing == null || fishing.poleEnd == null || fishing.fishFloat == null)
			return;

		Vector3 start = fishing.poleEnd.position;
		Vector3 end = fishing.fishFloat.position;
		int count = pointCount < 2 ? 2 : pointCount;
		if (points.Count != count)
			Rebuild(start, end, count);

		// Verlet step: keep the speed each point had, damped, and let it fall.
		for (int i = 1; i < points.Count; i++)
		{
			Point p = points[i];
			Vector3 speed = (p.pos - p.prevPos) * DAMPING;
			p.prevPos = p.pos;
			p.pos = p.pos + speed + gravity;
		}

		float tightness = tensionReversed <= 0f ? 1f : tensionReversed;
		float segment = Vector3.Distance(start, end) / (count - 1) / tightness;
		for (int step = 0; step < CONSTRAINT_STEPS; step++)
		{
			points[0].pos = start;
			if (isLineEndFixed)
				points[count - 1].pos = end;
			for (int i = 1; i < count; i++)
			{
				Point a = points[i - 1];
				Point b = points[i];
				float dist = Vector3.Distance(a.pos, b.pos);
				if (dist <= segment || dist <= 0f)
					continue;
				// Pulls the pair together along their line until they are one segment apart;
				// the pole end and a fixed line end do not move.
				Vector3 fix = (b.pos - a.pos) * ((dist - segment) / dist);
				bool aFixed = i - 1 == 0;
				bool bFixed = i == count - 1 && isLineEndFixed;
				if (aFixed && !bFixed)
					b.pos = b.pos - fix;
				else if (!aFixed && bFixed)
					a.pos = a.pos + fix;
				else if (!aFixed && !bFixed)
				{
					a.pos = a.pos + fix * 0.5f;
					b.pos = b.pos - fix * 0.5f;
				}
			}
		}

		for (int i = 0; i < count; i++)
		{
			lineRenderer.SetPosition(i, points[i].pos);
		}
	}

	// A fresh straight line from start to end.
	void Rebuild(Vector3 start, Vector3 end, int count)
	{
		points.Clear();
		for (int i = 0; i < count; i++)
		{
			Point p = new Point();
			p.pos = Vector3.Lerp(start, end, i / (float)(count - 1));
			p.prevPos = p.pos;
			points.Add(p);
		}
	}
}
