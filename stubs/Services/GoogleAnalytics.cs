// Stand-in for the Google Analytics plugin: the component and its tracker, which only print.
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
	public string appversion;
	public string appname;
	// Ready as soon as the component exists, before any Awake.
	public GoogleAnalyticsTracker analytics = new GoogleAnalyticsTracker();
}

public class GoogleAnalyticsTracker
{
	public void TrackSession(bool start) { Runner.Print("[analytics] session " + (start ? "start" : "end")); }
	public void TrackAppview(string name) { Runner.Print("[analytics] app view " + name); }
}
