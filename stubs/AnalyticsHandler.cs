// Stand-in for the analytics service: events are written to the log instead of being sent.
using UnityEngine;

public class AnalyticsHandler
{
	public static AnalyticsHandler instance = new AnalyticsHandler();

	public void SendLevelOver(int level, bool win)
	{
		Debug.Log("Analytics: level " + level + (win ? " won" : " lost"));
	}
}
