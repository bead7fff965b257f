// Stand-in for Firebase (app and analytics): dependencies are always available; events, user
// properties and the collection setting are printed.
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
	public enum DependencyStatus { Available, UnavailableOther }

	public class FirebaseApp
	{
		/// <summary>
		/// This is always Available here, with no check made; the real call can report Google Play
		/// services as missing or out of date on Android.
		/// </summary>
		public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
		public static Task FixDependenciesAsync() { return Task.CompletedTask; }
	}
}

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal string text;
		public Parameter(string name, long value) { text = name + "=" + value; }
		public Parameter(string name, string value) { text = name + "=" + value; }
		public Parameter(string name, double value) { text = name + "=" + FirebaseAnalytics.Number(value); }
	}

	public static class FirebaseAnalytics
	{
		public const string EventLogin = "login";
		public const string EventPostScore = "post_score";
		public const string EventJoinGroup = "join_group";
		public const string EventLevelUp = "level_up";
		public const string ParameterScore = "score";
		public const string ParameterGroupId = "group_id";
		public const string ParameterLevel = "level";
		public const string ParameterCharacter = "character";
		public const string UserPropertySignUpMethod = "sign_up_method";

		public static void SetAnalyticsCollectionEnabled(bool enabled) { Runner.Print("[firebase] collection " + (enabled ? "enabled" : "disabled")); }
		public static void SetUserProperty(string name, string value) { Runner.Print("[firebase] user property " + name + "=" + value); }
		public static void SetUserId(string id) { Runner.Print("[firebase] user id " + id); }

		public static void LogEvent(string name) { Log(name, ""); }
		public static void LogEvent(string name, string parameter, double value) { Log(name, " " + parameter + "=" + Number(value)); }
		public static void LogEvent(string name, string parameter, long value) { Log(name, " " + parameter + "=" + value); }
		public static void LogEvent(string name, string parameter, string value) { Log(name, " " + parameter + "=" + value); }
		public static void LogEvent(string name, params Parameter[] parameters) { Log(name, string.Concat(parameters.Select(p => " " + p.text))); }

		/// <summary>
		/// Events are only printed, with no check on names or parameters, and nothing is sent; the
		/// real SDK queues events and uploads them.
		/// </summary>
		static void Log(string name, string parameters)
		{
			Runner.Print("[firebase] event " + name + parameters);
		}

		// Values often come from floats, so seven digits are enough (0.4f prints 0.4).
		internal static string Number(double value) { return value.ToString("G7", CultureInfo.InvariantCulture); }
	}
}
