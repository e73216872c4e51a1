// Stand-in for the game engine's copy of an object (Instantiate): the hierarchy with its
// components, the serialized field values copied, and references into the original's hierarchy
// pointed into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// What the engine serializes: public or [SerializeField] instance fields, not [NonSerialized].
		internal static FieldInfo[] SerializedFields(Type type) {
			if (fieldCache.TryGetValue(type, out var cached)) return cached;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly) list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = null;
			Engine.Load(() => {
				copy = CopyTree(source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (var pair in map) {
					if (pair.Key is not Component from) continue;
					// Values that are neither engine objects, arrays nor List<T> are assigned as
					// they are. So a serializable class held in a field, or a dictionary in a
					// public field, is shared by original and copy here, while the engine's copy
					// gets its own.
					foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(pair.Value, Remap(f.GetValue(from), map));
				}
				copy.transform.position = position ?? source.transform.position;
				copy.transform.rotation = rotation ?? source.transform.rotation;
				foreach (var pair in map) if (pair.Value is Behaviour b && b.enabled && b.gameObject.activeInHierarchy) Engine.Activate(b);
			});
			return map[original];
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(from.name) { tag = from.tag };
			go.activeSelf_ = from.activeSelf_;
			go.transform.SetParent(parent);
			map[from] = go;
			map[from.transform] = go.transform;
			foreach (Component c in from.components.Skip(1)) map[c] = go.AddComponentInternal(c.GetType());
			foreach (Transform child in from.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			switch (value) {
				case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
					return arr;
				case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var list = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in l) list.Add(Remap(item, map));
					return list;
				default: return value;
			}
		}
	}
}
