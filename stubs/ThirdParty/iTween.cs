// Stand-in for the iTween tweening script: a tween is an iTween component on the tweened object
// that moves, scales, rotates, fades (SpriteRenderer alpha), changes a volume or runs a value
// from one number to another, then sends its oncomplete message.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;
	Hashtable args;
	float time, delay, elapsed;
	bool running, ended, forward = true;
	Vector3 fromVector, toVector;
	float fromValue, toValue;

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable table = new Hashtable();
		// A trailing key without a value is dropped silently; iTween's own Hash logs an error for
		// an odd count and returns null.
		for (int i = 0; i + 1 < pairs.Length; i += 2) table[pairs[i]] = pairs[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, "color", args); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, "audio", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	public static void Stop(GameObject target) { Stop(target, null); }

	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in Tweens(target)) {
			if (type == null || tween.kind == type) tween.End();
		}
	}

	static List<iTween> Tweens(GameObject target)
	{
		List<iTween> found = new List<iTween>();
		foreach (Component c in target.components) {
			if (c is iTween tween && !tween.ended) found.Add(tween);
		}
		return found;
	}

	static float Number(object value) { return Convert.ToSingle(value); }

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = args.ContainsKey("time") ? Number(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? Number(args["delay"]) : 0f;
		if (tween.delay <= 0) tween.Begin();
	}

	void End()
	{
		ended = true;
		Destroy(this);
	}

	void Begin()
	{
		running = true;
		foreach (iTween other in Tweens(gameObject)) {
			if (other != this && other.kind == kind && other.running) other.End();
		}
		Transform t = transform;
		if (kind == "move") {
			fromVector = t.position;
			toVector = Axes(fromVector);
		} else if (kind == "scale") {
			fromVector = t.localScale;
			toVector = Axes(fromVector);
		} else if (kind == "rotate") {
			fromVector = t.eulerAngles;
			toVector = Axes(fromVector);
		} else if (kind == "color") {
			SpriteRenderer r = FirstRenderer();
			fromValue = r == null ? 1f : r.color.a;
			toValue = args.ContainsKey("a") ? Number(args["a"]) : fromValue;
		} else if (kind == "audio") {
			AudioSource source = GetComponent<AudioSource>();
			fromValue = source == null ? 0f : source.volume;
			toValue = args.ContainsKey("volume") ? Number(args["volume"]) : fromValue;
		} else {
			fromValue = Number(args["from"]);
			toValue = Number(args["to"]);
		}
		if (time <= 0) Finish();
	}

	/// <summary>
	/// Only the x, y and z keys are read here; the Vector3 arguments iTween also accepts (position,
	/// scale, rotation) and islocal are ignored.
	/// </summary>
	Vector3 Axes(Vector3 current)
	{
		return new Vector3(
			args.ContainsKey("x") ? Number(args["x"]) : current.x,
			args.ContainsKey("y") ? Number(args["y"]) : current.y,
			args.ContainsKey("z") ? Number(args["z"]) : current.z);
	}

	SpriteRenderer FirstRenderer()
	{
		foreach (GameObject go in Runner.Tree(gameObject)) {
			SpriteRenderer r = go.GetComponent<SpriteRenderer>();
			if (r != null) return r;
		}
		return null;
	}

	void Apply(float p)
	{
		if (kind == "move" || kind == "scale" || kind == "rotate") {
			Vector3 v = new Vector3(Lerp(fromVector.x, toVector.x, p), Lerp(fromVector.y, toVector.y, p), Lerp(fromVector.z, toVector.z, p));
			if (kind == "move") transform.position = v;
			else if (kind == "scale") transform.localScale = v;
			else transform.eulerAngles = v;
		} else if (kind == "color") {
			// Only alpha changes here; iTween's r, g, b and color arguments are ignored.
			float a = Lerp(fromValue, toValue, p);
			foreach (GameObject go in Runner.Tree(gameObject)) {
				SpriteRenderer r = go.GetComponent<SpriteRenderer>();
				if (r == null) continue;
				Color c = r.color;
				c.a = a;
				r.color = c;
			}
		} else if (kind == "audio") {
			AudioSource source = GetComponent<AudioSource>();
			if (source != null) source.volume = Lerp(fromValue, toValue, p);
		} else {
			Message("onupdate", "onupdatetarget", Lerp(fromValue, toValue, p));
		}
	}

	static float Lerp(float a, float b, float p) { return a + (b - a) * p; }

	void Message(string key, string targetKey, object value)
	{
		if (!args.ContainsKey(key)) return;
		GameObject target = args.ContainsKey(targetKey) ? (GameObject)args[targetKey] : gameObject;
		Runner.Send(target, (string)args[key], value, true, false);
	}

	void Update()
	{
		if (ended) return;
		elapsed += Time.deltaTime;
		if (!running) {
			if (elapsed < delay) return;
			elapsed -= delay;
			Begin();
			if (ended) return;
		}
		if (elapsed < time) {
			// Progress is linear and easetype is ignored, unlike iTween, whose default ease is
			// easeOutExpo.
			Apply(forward ? elapsed / time : 1f - elapsed / time);
			return;
		}
		string loop = args.ContainsKey("loopType") ? args["loopType"].ToString() : "none";
		if (loop == "loop") {
			Apply(1f);
			elapsed = 0;
		} else if (loop == "pingPong") {
			Apply(forward ? 1f : 0f);
			forward = !forward;
			elapsed = 0;
		} else {
			Finish();
		}
	}

	void Finish()
	{
		Apply(1f);
		End();
		Message("oncomplete", "oncompletetarget", args["oncompleteparams"]);
	}
}
