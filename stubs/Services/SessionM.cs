// Stand-in for SessionM (Rakuten rewards): actions earn achievements that the portal claims.
using UnityEngine;

public enum ServiceRegion { JAPAN, JP }

public enum ActivityType { NOTIFICATION, PremiumCoupon }

// The scene may carry one as a component; the SDK's state lives in a separate instance made with
// new (never added to an object), which GetInstance returns.
public class SessionM : MonoBehaviour
{
	static SessionM instance;
	int unclaimed;

	public static void SetServiceRegion(ServiceRegion serviceRegion) { Runner.Print("[sessionm] region " + serviceRegion); }

	public static SessionM GetInstance()
	{
		if (ReferenceEquals(instance, null)) instance = new SessionM();
		return instance;
	}

	public void PresentActivity(ActivityType type) { Runner.Print("[sessionm] activity " + type); }

	public void LogAction(string action)
	{
		unclaimed++;
		Runner.Print("[sessionm] action " + action + ", " + unclaimed + " unclaimed");
	}

	public int GetUnclaimedAchievementCount() { return unclaimed; }

	public void ShowPortal()
	{
		Runner.Print("[sessionm] portal shown, " + unclaimed + " claimed");
		unclaimed = 0;
	}
}
