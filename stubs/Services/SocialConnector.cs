// Stand-in for the SocialConnector share plugin: it only prints what would be shared.
using UnityEngine;

public static class SocialConnector
{
	public static void Share(string text, string url, string imagePath)
	{
		Runner.Print("[share] " + text.Replace("\n", " ") + " " + url + " " + imagePath);
	}
}
