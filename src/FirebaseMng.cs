/*
 * Sets up Firebase Analytics and logs fixed events. Start checks the platform dependencies. If
 * they are not available, it asks Firebase to fix them and checks again in a task continuation,
 * and it initialises only when the status becomes Available. Initialisation turns on collection,
 * sets the sign-up property, and uses CmnMng.UUID as the user id. Each Analytics method logs one
 * event with hard-coded values.
 */
using Firebase.Analytics;
using Firebase;
using UnityEngine;
using UnityEngine.UI;

public class FirebaseMng : MonoBehaviour {

	const int kMaxLogSize = 16382;
	string logText = "";

	private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

	// Use this for initialization
	void Start () {
		dependencyStatus = FirebaseApp.CheckDependencies();
		if(dependencyStatus != Firebase.DependencyStatus.Available) {
			// This runs when FixDependenciesAsync finishes, so InitializeFirebase may happen after
			// Start returns, and the analytics methods do not wait for it.
			FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
				dependencyStatus = FirebaseApp.CheckDependencies();
				if (dependencyStatus == Firebase.DependencyStatus.Available) {
					InitializeFirebase();
				} else {
					Debug.LogError(
						"Could not resolve all Firebase dependencies: " + dependencyStatus);
				}
			});
		} else {
			InitializeFirebase();
		}
	}

	// Setup Firebase.
	void InitializeFirebase() {
		DebugLog("Enabling data collection.");
		FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
		
		DebugLog("Set user properties.");
		// Set the user's sign up method.
		FirebaseAnalytics.SetUserProperty(
			FirebaseAnalytics.UserPropertySignUpMethod,
			"Google");
		FirebaseAnalytics.SetUserId(CmnMng.UUID);
	}


	void OnDestroy()
	{
	}

	public void AnalyticsLogin()
	{
		DebugLog("Logging a login event.");
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
	}

	public void AnalyticsProgress()
	{
		DebugLog("Logging a progress event.");
		FirebaseAnalytics.LogEvent("progress", "percent", 0.4f);
	}

	public void AnalyticsScore()
	{
		DebugLog("Logging a post-score event.");
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore, FirebaseAnalytics.ParameterScore, 42);
	}

	public void AnalyticsGroupJoin()
	{
		DebugLog("Logging a group join event.");
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventJoinGroup,
			FirebaseAnalytics.ParameterGroupId, "spoon_welders");
	}

	public void AnalyticsLevelUp()
	{
		DebugLog("Logging a level up event.");
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, new Parameter[] {
			new Parameter(FirebaseAnalytics.ParameterLevel, 5L),
			new Parameter(FirebaseAnalytics.ParameterCharacter, "mrspoon"),
			new Parameter("hit_accuracy", 3.14f)
		});
	}

	/// <summary>
	/// Prints the message and appends it to a text buffer that holds at most kMaxLogSize
	/// characters.
	/// </summary>
	public void DebugLog(string s)
	{
		print(s);
	
		logText += s + "\n";
	
		// Every entry ends in a newline, so each pass drops at least the oldest line. A single
		// entry longer than kMaxLogSize leaves the buffer empty.
		while (logText.Length > kMaxLogSize) {
			int index = logText.IndexOf("\n");
			logText = logText.Substring(index + 1);
		}
	}
}
