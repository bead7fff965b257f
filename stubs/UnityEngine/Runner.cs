// Stand-in for the Unity player loop: frames at a fixed step, Awake/Start/Update, coroutines,
// SendMessage, destruction, scene loading, taps and application events. The start program and
// the tests drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Runner
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Object> destroyQueue = new List<Object>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
		static string pendingScene;
		internal static KeyCode keyDown = KeyCode.None;
		internal static Vector3 mousePosition;

		public static float DeltaTime = 0.02f;
		public static float time;
		public static int frameCount;
		public static string SceneName = string.Empty;
		public static TextWriter Output = Console.Out;
		public static string DataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static string ServerPath = Path.Combine(AppContext.BaseDirectory, "server");
		public static bool Offline;
		public static bool QuitRequested;

		// Clears the scene, the clock and the input, so that a new run starts as a new process.
		public static void Reset()
		{
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			timers.Clear();
			scenes.Clear();
			methodCache.Clear();
			pendingScene = null;
			keyDown = KeyCode.None;
			time = 0;
			frameCount = 0;
			SceneName = string.Empty;
			QuitRequested = false;
			Directory.CreateDirectory(DataPath);
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name)
		{
			foreach (GameObject go in roots.ToArray()) {
				if (!go.kept && !go.prefab) DestroyNow(go);
			}
			SceneName = name;
			// An unregistered name throws KeyNotFoundException after the old scene is already
			// destroyed; Unity instead logs an error and leaves the scene as it is.
			scenes[name]();
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		// Marks a tree as a prefab: outside the scene, never updated, awoken or found.
		public static GameObject MakePrefab(GameObject go)
		{
			go.prefab = true;
			return go;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject root in roots.ToArray()) {
				if (root.prefab || root.destroyed) continue;
				foreach (GameObject go in Tree(root)) yield return go;
			}
		}

		public static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray()) {
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
			}
		}

		public static IEnumerable<GameObject> Objects() { return SceneObjects(); }

		// ---- life cycle ----

		static void Call(Component target, MethodInfo m, object[] args)
		{
			try {
				object result = m.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, null);
			} catch (TargetInvocationException e) {
				Debug.LogError(m.DeclaringType.Name + "." + m.Name + ": " + e.InnerException);
			} catch (Exception e) {
				Debug.LogError(m.DeclaringType.Name + "." + m.Name + ": " + e);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + ":" + name;
			if (!methodCache.TryGetValue(key, out MethodInfo[] found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
					}
				}
				found = list.ToArray();
				methodCache[key] = found;
			}
			MethodInfo none = found.FirstOrDefault(m => m.GetParameters().Length == 0);
			MethodInfo one = found.FirstOrDefault(m => m.GetParameters().Length == 1);
			return withArg ? one ?? none : none;
		}

		static void CallMessage(Component target, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, withArg);
			if (m == null) return;
			Call(target, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
		}

		internal static bool Send(GameObject go, string name, object arg, bool withArg, bool requireReceiver)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray()) {
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), name, withArg);
				if (m == null) continue;
				received = true;
				Call(c, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return received;
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			CallMessage(mb, "Awake", null, false);
		}

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour mb && !mb.destroyed) Awake(mb);
			}
			foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Coroutine c in coroutines) {
				if (!c.owner.gameObject.activeInHierarchy) c.done = true;
			}
		}

		// Makes a built scene object live: Awake for every active component of its tree.
		public static void Activate(GameObject go, bool active)
		{
			go.SetActive(false);
			go.SetActive(active);
		}

		public static void Frame()
		{
			frameCount++;
			// Each frame advances the clock by the fixed DeltaTime (0.02 s by default), not by
			// real elapsed time as Unity's deltaTime does.
			time += DeltaTime;
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (!mb.started && mb.awoken && mb.isActiveAndEnabled && mb.owner.InScene) {
					mb.started = true;
					CallMessage(mb, "Start", null, false);
				}
			}
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				// Only Start and Update are called here; FixedUpdate, LateUpdate and OnEnable
				// never run, unlike Unity's player loop.
				if (mb.started && mb.isActiveAndEnabled && mb.owner.InScene) CallMessage(mb, "Update", null, false);
			}
			// GetKeyDown is cleared before coroutines resume, so a coroutine never sees the key
			// pressed that frame, while Unity keeps it true for the whole frame.
			keyDown = KeyCode.None;
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.done && c.Ready(false)) Step(c);
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.done && c.Ready(true)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (KeyValuePair<float, Action> timer in timers.ToArray()) {
				if (time < timer.Key - 0.00001f) continue;
				timers.Remove(timer);
				try {
					timer.Value();
				} catch (Exception e) {
					Debug.LogError(e);
				}
			}
			FlushDestroy();
			if (pendingScene != null) {
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / DeltaTime - 0.0001);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.owner.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) {
				c.done = true;
				return;
			}
			c.lastFrame = frameCount;
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(c.owner.GetType().Name + " coroutine: " + e);
				more = false;
			}
			if (!more) {
				c.done = true;
				return;
			}
			c.wait = c.routine.Current;
			if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in coroutines) {
				if (c.owner == owner && match(c)) c.done = true;
			}
		}

		internal static IEnumerator InvokeLater(MonoBehaviour owner, string methodName, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			// A method name that is not found is skipped silently; Unity logs an error that the
			// method couldn't be called.
			CallMessage(owner, methodName, null, false);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed || obj.destroyQueued) return;
			obj.destroyQueued = true;
			destroyQueue.Add(obj);
		}

		static void FlushDestroy()
		{
			while (destroyQueue.Count > 0) {
				Object[] queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queued) DestroyNow(o);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				else roots.Remove(go);
			} else if (obj is Component c) {
				c.destroyed = true;
				c.owner.components.Remove(c);
				if (c is MonoBehaviour mb) {
					behaviours.Remove(mb);
					foreach (Coroutine co in coroutines) {
						if (co.owner == mb) co.done = true;
					}
					if (mb.awoken) CallMessage(mb, "OnDestroy", null, false);
				}
			} else {
				obj.destroyed = true;
			}
		}

		// ---- input and application events ----

		// A finger pressing and releasing at a screen point, one frame each.
		public static void Tap(Vector2 screenPoint)
		{
			mousePosition = screenPoint;
			Collider2D hit = Camera.main == null ? null : Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(mousePosition));
			GameObject pressed = hit == null ? null : hit.gameObject;
			if (pressed != null) SendMouse(pressed, "OnMouseDown");
			Frame();
			// Only OnMouseDown and OnMouseUp are sent; Unity also sends OnMouseUpAsButton,
			// OnMouseDrag and the enter, over and exit messages.
			if (pressed != null && !pressed.destroyed) SendMouse(pressed, "OnMouseUp");
			Frame();
		}

		static void SendMouse(GameObject go, string name)
		{
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour mb && mb.isActiveAndEnabled) CallMessage(mb, name, null, false);
			}
		}

		public static void PressKey(KeyCode key)
		{
			keyDown = key;
			Frame();
		}

		public static void Broadcast(string message, object arg, bool withArg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.awoken && mb.isActiveAndEnabled && mb.owner.InScene) CallMessage(mb, message, arg, withArg);
			}
		}

		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused, true); }

		// What the player does when the application ends: OnApplicationQuit everywhere, then the
		// preferences are written.
		public static void Quit()
		{
			Broadcast("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		// Runs an action once the given game time has passed (for the service stand-ins).
		internal static void After(float seconds, Action action) { timers.Add(new KeyValuePair<float, Action>(time + seconds, action)); }

		// The first active scene object with that name.
		internal static GameObject Find(string name)
		{
			foreach (GameObject go in SceneObjects()) {
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		internal static bool SendTo(string objectName, string message, object arg)
		{
			GameObject go = Find(objectName);
			return go != null && Send(go, message, arg, true, false);
		}

		internal static void Print(string line) { Output.WriteLine(line); }

		// ---- static state ----

		static List<KeyValuePair<FieldInfo, object>> snapshot;
		static Assembly[] snapshotAssemblies;

		// The first call records every static field of the given assemblies; later calls put them
		// back, so that a new run in the same process starts as a new process would.
		public static void ResetStatics(params Assembly[] assemblies)
		{
			if (snapshot == null) {
				snapshot = new List<KeyValuePair<FieldInfo, object>>();
				snapshotAssemblies = assemblies;
				foreach (Assembly a in assemblies) {
					foreach (Type t in a.GetTypes()) {
						if (t.ContainsGenericParameters || t == typeof(Runner)) continue;
						System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
						foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
							// The random generator keeps the seed the start gave it (Random.InitState).
							if (f.IsLiteral || f.IsInitOnly || f.FieldType == typeof(System.Random)) continue;
							snapshot.Add(new KeyValuePair<FieldInfo, object>(f, Fresh(f.GetValue(null))));
						}
					}
				}
				return;
			}
			foreach (KeyValuePair<FieldInfo, object> p in snapshot) p.Key.SetValue(null, Fresh(p.Value));
		}

		// A value as a field initialiser would make it again.
		static object Fresh(object value)
		{
			if (value is Array array) return array.Clone();
			if (value != null && !(value is Object) && !(value is Delegate) && value.GetType().IsClass && snapshotAssemblies.Contains(value.GetType().Assembly)
				&& value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null) {
				return Activator.CreateInstance(value.GetType(), true);
			}
			if (value is ICollection collection && collection.Count == 0 && value.GetType().GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(value.GetType());
			return value;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object wait;
		internal float until;
		internal int lastFrame;
		internal bool done;

		internal bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || lastFrame == Runner.frameCount) return false;
			if (wait is WaitForSeconds) return Runner.time >= until - 0.00001f;
			if (wait is WWW www) return www.isDone;
			if (wait is Coroutine nested) return nested.done;
			return true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
