// Stand-in for Everyplay (gameplay recording and sharing): the device is always ready and the
// face camera allowed; calls are printed and the recording state kept.
using UnityEngine;

public static class Everyplay
{
	public enum FaceCamPreviewOrigin { TopLeft }

	public delegate void ReadyForRecordingDelegate(bool enabled);
	public delegate void FaceCamRecordingPermissionDelegate(bool granted);

	public static bool IsRecording { get; private set; }
	public static bool FaceCamRunning { get; private set; }

	// A new handler is told at once that the device can record.
	public static event ReadyForRecordingDelegate ReadyForRecording
	{
		add {
			Runner.Print("[everyplay] ready for recording");
			value(true);
		}
		remove { }
	}

	// A new handler is told at once that the microphone was granted.
	public static event FaceCamRecordingPermissionDelegate FaceCamRecordingPermission
	{
		add {
			Runner.Print("[everyplay] face cam permission granted");
			value(true);
		}
		remove { }
	}

	public static void StartRecording()
	{
		IsRecording = true;
		Runner.Print("[everyplay] recording started");
	}

	public static void StopRecording()
	{
		IsRecording = false;
		Runner.Print("[everyplay] recording stopped");
	}

	public static void FaceCamStartSession()
	{
		FaceCamRunning = true;
		Runner.Print("[everyplay] face cam started");
	}

	public static void FaceCamStopSession()
	{
		FaceCamRunning = false;
		Runner.Print("[everyplay] face cam stopped");
	}

	public static void FaceCamRequestRecordingPermission() { Runner.Print("[everyplay] face cam permission requested"); }
	public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) { Runner.Print("[everyplay] face cam origin " + origin); }
	public static void FaceCamSetPreviewScaleRetina(bool retina) { Runner.Print("[everyplay] face cam retina " + retina); }
	public static void FaceCamSetPreviewBorderWidth(int width) { Runner.Print("[everyplay] face cam border " + width); }
	public static void FaceCamSetPreviewSideWidth(int width) { Runner.Print("[everyplay] face cam side " + width); }
	public static void FaceCamSetPreviewPositionX(int x) { Runner.Print("[everyplay] face cam x " + x); }
	public static void FaceCamSetPreviewPositionY(int y) { Runner.Print("[everyplay] face cam y " + y); }
	public static void SetMetadata(string key, object value) { Runner.Print("[everyplay] metadata " + key + value); }
	public static void ShowSharingModal() { Runner.Print("[everyplay] sharing modal shown"); }
	public static void Show() { Runner.Print("[everyplay] opened"); }
}
