// Stand-in for the spline follower plugin (SplineController, SplineInterpolator; src/SplineModes.cs holds
// their enums). The follower moves its object along the points under SplineRoot over Duration seconds at
// an even speed and calls back at the end. Given a parallax, it scrolls it by the x distance travelled
// (its UpdateLayers) and keeps its object at the route's start x, following the route's height: the map
// moves under the traveller, so the stop reached comes to stand where the traveller stands.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[RequireComponent(typeof(SplineInterpolator))]
public class SplineController : MonoBehaviour
{
	public GameObject SplineRoot;
	public float Duration = 10f;
	List<Vector3> points = new List<Vector3>();
	MonoBehaviour parallax;

	SplineInterpolator Interpolator { get { return GetComponent<SplineInterpolator>(); } }

	/// <summary>The points are SplineRoot's children in order, leaving out those already being destroyed.</summary>
	public void LoadSplineTransforms()
	{
		points = new List<Vector3>();
		foreach (Transform t in SplineRoot.transform)
			if (!Engine.IsPendingDestroy(t.gameObject))
				points.Add(t.position);
	}

	public void TeleportToStart()
	{
		if (points.Count > 0)
			transform.position = points[0];
	}

	public void SetParallax(MonoBehaviour parallax) { this.parallax = parallax; }

	public void FollowSpline(Action onEnd)
	{
		MethodInfo update = parallax == null ? null : parallax.GetType().GetMethod("UpdateLayers", new[] { typeof(float) });
		Action<float> scroll = null;
		if (update != null)
			scroll = dx => update.Invoke(parallax, new object[] { dx });
		Interpolator.StartInterpolation(points, Duration, scroll, onEnd);
	}

	public void StopInterpolation() { Interpolator.Stop(); }
}

public class SplineInterpolator : MonoBehaviour
{
	List<Vector3> points = new List<Vector3>();
	float duration;
	float elapsed;
	Action<float> scroll;
	Action onEnd;

	public bool IsMoving { get; private set; }

	internal void StartInterpolation(List<Vector3> points, float duration, Action<float> scroll, Action onEnd)
	{
		this.points = points;
		this.duration = duration;
		this.scroll = scroll;
		this.onEnd = onEnd;
		elapsed = 0;
		IsMoving = points.Count > 0;
	}

	internal void Stop() { IsMoving = false; }

	void Update()
	{
		if (!IsMoving)
			return;
		elapsed += Time.deltaTime;
		float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
		Vector3 p = PointAt(t);
		transform.position = p;
		if (scroll != null)
		{
			// The map scrolls under the traveller, who keeps the route's start x (the map's view).
			scroll(p.x - points[0].x);
			transform.position = new Vector3(points[0].x, p.y, p.z);
		}
		if (t >= 1)
		{
			IsMoving = false;
			if (onEnd != null)
				onEnd();
		}
	}

	Vector3 PointAt(float t)
	{
		float total = 0;
		for (int i = 1; i < points.Count; i++)
			total += Vector3.Distance(points[i - 1], points[i]);
		float left = total * t;
		for (int i = 1; i < points.Count; i++)
		{
			float seg = Vector3.Distance(points[i - 1], points[i]);
			if (left <= seg && seg > 0)
				return Vector3.Lerp(points[i - 1], points[i], left / seg);
			left -= seg;
		}
		return points[points.Count - 1];
	}
}
