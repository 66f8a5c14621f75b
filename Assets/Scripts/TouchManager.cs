/*
 * Keeps one shared record of the fingers on screen, refreshed by an Update call each frame once
 * TrackAllTouches has been called. Update stores each finger's viewport position and landing
 * point, then calls every monitor whose minimum distance the offset from landing reaches.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows the touches on the screen and reports drags to its monitors, in viewport coordinates
/// (0 to 1). A desktop has no touches, so it reports none there.
/// </summary>
public class TouchManager
{
	public delegate void DragDelta(Vector2 SwipeStart, Vector2 SwipeDelta, int TouchID);

	private static TouchManager Inst = null;
	private bool bTrackAllTouches = false;
	private List<DragDelta> DragMonitors = new List<DragDelta>();
	/// <summary>
	/// Entry i is the threshold for monitor i, so both lists always grow together.
	/// </summary>
	private List<float> MinimumDistances = new List<float>();
	private Dictionary<int, Vector2> TouchStarts = new Dictionary<int, Vector2>();
	private Dictionary<int, Vector2> TouchPositions = new Dictionary<int, Vector2>();

	public static TouchManager GetInstance()
	{
		if (Inst == null)
			Inst = new TouchManager();
		return Inst;
	}

	public void TrackAllTouches()
	{
		bTrackAllTouches = true;
	}

	public void AddDragMonitor(DragDelta Monitor, float MinimumDistance)
	{
		DragMonitors.Add(Monitor);
		MinimumDistances.Add(MinimumDistance);
	}

	/// <summary>
	/// Returns false for a finger that is not down, and leaves Position unchanged.
	/// </summary>
	public bool GetTouchPosition(int TouchID, ref Vector2 Position)
	{
		if (!TouchPositions.ContainsKey(TouchID))
			return false;
		Position = TouchPositions[TouchID];
		return true;
	}

	public void Update()
	{
		if (!bTrackAllTouches)
			return;

		foreach (Touch touch in Input.touches)
		{
			Vector2 position = new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height);
			if (touch.phase == TouchPhase.Began)
				TouchStarts[touch.fingerId] = position;
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				TouchStarts.Remove(touch.fingerId);
				TouchPositions.Remove(touch.fingerId);
				continue;
			}
			TouchPositions[touch.fingerId] = position;
			// A finger seen without a recorded Began starts here, so its first delta is zero.
			if (!TouchStarts.ContainsKey(touch.fingerId))
				TouchStarts[touch.fingerId] = position;

			// Measured from the landing point, so monitors fire every frame once past their
			// threshold: start (0.2,0.5) and now (0.5,0.9) give 0.5, firing a 0.25 threshold.
			Vector2 delta = position - TouchStarts[touch.fingerId];
			for (int i = 0; i < DragMonitors.Count; ++i)
			{
				if (delta.magnitude >= MinimumDistances[i])
					DragMonitors[i](TouchStarts[touch.fingerId], delta, touch.fingerId);
			}
		}
	}
}
