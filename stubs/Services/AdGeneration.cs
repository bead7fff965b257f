// Stand-in for the Ad Generation (ADG) SDK: banner, rectangles and interstitial that only print.
using UnityEngine;

public static class ADGUnitySDK_BN
{
	public static string AndroidLocationID, IOSLocationID, AdType, Horizontal, Vertical, MessageObjName;
	public static float Scale;
	public static int Width, Height;
	public static bool IsIOSEasyPosition;

	/// <summary>
	/// Each method here only prints a line: no ad view is made and the static settings above are
	/// never read, whereas the real SDK builds and places the ad from them.
	/// </summary>
	public static void initADG() { Runner.Print("[ad] ADG banner created and shown"); }
	public static void loadADG() { Runner.Print("[ad] ADG banner loaded"); }
	public static void showADG() { Runner.Print("[ad] ADG banner shown"); }
	public static void hideADG() { Runner.Print("[ad] ADG banner hidden"); }
	public static void finishADG() { Runner.Print("[ad] ADG banner finished"); }
}

public static class ADGUnitySDK_RC
{
	public static string AndroidLocationID, IOSLocationID, AdType, Horizontal, Vertical, MessageObjName;
	public static float Scale;
	public static int Width, Height;
	public static bool IsIOSEasyPosition;

	public static void initADG() { Runner.Print("[ad] ADG rectangle created and shown"); }
	public static void showADG() { Runner.Print("[ad] ADG rectangle shown"); }
	public static void hideADG() { Runner.Print("[ad] ADG rectangle hidden"); }
	public static void finishADG() { Runner.Print("[ad] ADG rectangle finished"); }
}

public static class ADGUnitySDK_RCc
{
	public static string AndroidLocationID, IOSLocationID, AdType, Horizontal, Vertical, MessageObjName;
	public static float Scale;
	public static int Width, Height;
	public static int[] Margin;
	public static bool IsIOSEasyPosition;

	public static void initADG() { Runner.Print("[ad] ADG centre rectangle created and shown"); }
	public static void showADG() { Runner.Print("[ad] ADG centre rectangle shown"); }
	public static void hideADG() { Runner.Print("[ad] ADG centre rectangle hidden"); }
	public static void finishADG() { Runner.Print("[ad] ADG centre rectangle finished"); }
}

public static class ADGUnitySDK_IS
{
	public static string AndroidInterLocationID, IOSInterLocationID, MessageObjName;
	public static int BackgroundType, CloseButtonType, Span;
	public static bool IsPercentage, IsPreventAccidentClick;

	public static void initInterADG() { Runner.Print("[ad] ADG interstitial created"); }
	public static void loadInterADG() { Runner.Print("[ad] ADG interstitial loaded"); }
	public static void loadADG() { Runner.Print("[ad] ADG interstitial loaded"); }
	public static void showInterADG() { Runner.Print("[ad] ADG interstitial shown"); }
	public static void finishADG() { Runner.Print("[ad] ADG interstitial finished"); }
}
