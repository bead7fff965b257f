// Stand-in for the Music beat-clock script: the playing track's position in bars, beats and units
// (a unit is a sixteenth: 4 units a beat, 4 beats a bar), and which of them changed this frame.
using UnityEngine;

public class Music : MonoBehaviour
{
	public class Section
	{
		public string Name = "Section0";
		public float Tempo = 120f;
	}

	public struct Timing
	{
		public int Beat, Unit;
		internal Timing(int units)
		{
			Beat = units / 4 % 4;
			Unit = units % 4;
		}
	}

	public static Section CurrentSection = new Section();
	static AudioSource source;
	static bool playing;
	static float startTime;
	static int frame = -1;
	static int just = -1, near = -1, lastJust = -1, lastNear = -1;

	public static float MusicTimeUnit { get { return 60f / (CurrentSection.Tempo * 4f); } }

	public static Timing Just { get { Refresh(); return new Timing(System.Math.Max(just, 0)); } }
	public static Timing Near { get { Refresh(); return new Timing(System.Math.Max(near, 0)); } }

	// Plays the AudioSource of the named object and starts the clock at 0.0.0.
	public static void Play(string objectName, string sectionName)
	{
		GameObject go = Runner.Find(objectName);
		source = go == null ? null : go.GetComponent<AudioSource>();
		if (source != null) source.Play();
		playing = true;
		startTime = Time.time;
		frame = Runner.frameCount;
		just = near = lastJust = lastNear = -1;
	}

	public static void Stop()
	{
		if (source != null) source.Stop();
		playing = false;
	}

	// Advances once a frame: the unit the clock is in, and the nearest unit (half a unit ahead).
	static void Refresh()
	{
		if (!playing || frame == Runner.frameCount) return;
		frame = Runner.frameCount;
		lastJust = just;
		lastNear = near;
		float units = (Time.time - startTime) / MusicTimeUnit;
		just = (int)System.Math.Floor(units + 0.0001f);
		near = (int)System.Math.Floor(units + 0.5f);
	}

	public static bool IsJustChangedBeat() { Refresh(); return playing && just / 4 != (lastJust < 0 ? -1 : lastJust / 4); }

	public static bool IsNearChangedBeat() { Refresh(); return playing && near / 4 != (lastNear < 0 ? -1 : lastNear / 4); }

	public static bool IsJustChangedAt(int bar, int beat, int unit)
	{
		Refresh();
		return playing && just != lastJust && just == bar * 16 + beat * 4 + unit;
	}

	void Update() { Refresh(); }
}
