using UnityEngine;
using System.Collections.Generic;

// One piece of drill-cart track; its neighbours are the nearest pieces around it.
public class TrackPiece : MonoBehaviour
{
	public TrackType trackType;
	public TrackPiece nextTrack;
	public bool IsCurved;
	TrackPiece _previousTrack;

	public void Reset()
	{
		_previousTrack = null;
		nextTrack = null;
		IsCurved = false;
	}

	// Picks the piece after this one, coming from the piece before it; a TrackSwitch here chooses between the ways on.
	public void GetNextTrack()
	{
		Vector3 pos = transform.position;
		List<TrackPiece> ways = new List<TrackPiece>();
		float nearest = float.MaxValue;
		TrackPiece[] all = FindObjectsOfType<TrackPiece>();
		foreach (TrackPiece t in all)
			if (t != this) nearest = Mathf.Min(nearest, Vector3.Distance(pos, t.transform.position));
		foreach (TrackPiece t in all)
			if (t != this && t != _previousTrack && Vector3.Distance(pos, t.transform.position) < nearest * 1.25f) ways.Add(t);
		Vector3 dir = _previousTrack ? (pos - _previousTrack.transform.position).normalized : Vector3.zero;
		ways.Sort((a, b) => Vector3.Dot(dir, (b.transform.position - pos).normalized).CompareTo(Vector3.Dot(dir, (a.transform.position - pos).normalized)));
		TrackSwitch trackSwitch = GetComponent<TrackSwitch>();
		nextTrack = ways.Count == 0 ? null : ways[trackSwitch && trackSwitch.switchPosition && ways.Count > 1 ? 1 : 0];
		if (nextTrack) nextTrack._previousTrack = this;
		IsCurved = _previousTrack && nextTrack && Vector3.Dot(dir, (nextTrack.transform.position - pos).normalized) < 0.98f;
	}
}
