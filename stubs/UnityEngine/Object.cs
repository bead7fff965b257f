// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with Unity's life cycle driven by Runner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool destroyQueued;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return Cloner.Instantiate(original); }

		public static void Destroy(Object obj) { Runner.QueueDestroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// Any object, root or not, keeps its whole tree across scene loads; Unity only keeps
			// root objects and warns for others.
			go.transform.root.gameObject.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		[NonSerialized] internal bool prefab;
		[NonSerialized] internal bool kept;
		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, typeof(Transform)) { }

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
			transform = rect ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Runner.roots.Add(this);
			foreach (Type t in types) {
				if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
			}
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); } }
		internal bool InScene { get { return !destroyed && !transform.root.gameObject.prefab; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!InScene) return;
			// No OnEnable or OnDisable is sent on activation or deactivation, unlike Unity.
			if (!was && activeInHierarchy) Runner.Activate(this);
			if (was && !activeInHierarchy) Runner.Deactivate(this);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) {
				if (c is T t && !c.destroyed && !c.destroyQueued) return t;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (InScene && activeInHierarchy && c is MonoBehaviour mb) Runner.Awake(mb);
			return c;
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Runner.behaviours.Add(mb);
		}

		public void SendMessage(string methodName) { Runner.Send(this, methodName, null, false, true); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Runner.SceneObjects()) {
				// A tag that is not defined just gives an empty array, unlike Unity, which throws.
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		/// <summary>
		/// Only the getter is overridden, so setting a component's name changes a field this getter
		/// never reads, while in Unity it renames the GameObject.
		/// </summary>
		public override string name { get { return owner.name; } }

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && !destroyed && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Runner.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Runner.FindMethod(GetType(), methodName, value != null);
			if (m == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			return Runner.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Runner.StopCoroutines(this, c => c.routine == routine); }

		public void StopCoroutine(string methodName) { Runner.StopCoroutines(this, c => c.methodName == methodName); }

		public void Invoke(string methodName, float time) { Runner.StartCoroutine(this, Runner.InvokeLater(this, methodName, time), null); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Vector3 position
		{
			// World position is parent position plus local position; parent rotation and scale are
			// ignored, unlike Unity.
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public Transform root { get { return parentT == null ? this : parentT.root; } }

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentT != null) parentT.children.Remove(this);
			else Runner.roots.Remove(gameObject);
			parentT = newParent;
			if (newParent != null) newParent.children.Add(this);
			else Runner.roots.Add(gameObject);
			if (worldPositionStays) position = world;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
