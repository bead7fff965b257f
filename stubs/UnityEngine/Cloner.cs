// Stand-in for Unity's Instantiate: copies a whole object tree; each clone component is made with
// its constructor, then gets its serialized fields, with references into the tree pointed at the
// copies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			}
			clone.active = source.active;
			if (clone.activeInHierarchy) Runner.Activate(clone);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
			go.active = false;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
				childCopy.active = child.gameObject.active;
			}
			return go;
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != typeof(Object); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
					// Private fields of game types are skipped even with [SerializeField], which
					// Unity's Instantiate copies.
					if (engine || f.IsPublic) fields.Add(f);
				}
			}
			cached = fields.ToArray();
			fieldCache[type] = cached;
			return cached;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Map(f.GetValue(from), map));
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
				return copy;
			}
			// Lists and other reference values end up shared between original and clone, not
			// deep-copied as Unity does for serialized lists and serializable classes.
			return value;
		}
	}
}
