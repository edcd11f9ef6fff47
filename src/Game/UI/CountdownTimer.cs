/*
 * Shows the time left until countToTime as hours:minutes:seconds, refreshed each frame while
 * enabled. At zero it either hides the label and stops, or shows 00:00:00 and stops updating.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UILabel))]
public class CountdownTimer : MonoBehaviour
{
	public DateTime countToTime;

	private bool hideWhenDone;

	public void StartCountdown(DateTime time, bool hideWhenDone)
	{
		countToTime = time;
		this.hideWhenDone = hideWhenDone;
		GetComponent<UILabel>().enabled = true;
		enabled = true;
		Update();
	}

	public void Stop()
	{
		GetComponent<UILabel>().enabled = false;
		enabled = false;
	}

	void Update()
	{
		TimeSpan left = countToTime - DateTime.Now;
		if (left <= TimeSpan.Zero)
		{
			left = TimeSpan.Zero;
			if (hideWhenDone)
			{
				Stop();
				return;
			}
			enabled = false;
		}
		// Hours aren't wrapped at a day, so 26 hours 5 minutes shows as 26:05:00.
		GetComponent<UILabel>().text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
	}
}
