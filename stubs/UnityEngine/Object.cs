// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform), written from the game's calls; it is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null and tests false.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// An original that is not a GameObject throws here, unlike Unity, which copies the
		/// component's object and returns the copy's component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			var c = GameObject.Clone(original as GameObject);
			Engine.Refresh(c);
			return c as T;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var c = GameObject.Clone(original as GameObject);
			c.transform.position = position;
			c.transform.rotation = rotation;
			Engine.Refresh(c);
			return c;
		}

		public static T FindObjectOfType<T>() where T : Component {
			return Engine.all.OfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
		}
	}

	public sealed class GameObject : Object {
		public Transform transform { get; private set; }
		internal List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name, params Type[] types) {
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.roots.Add(transform);
			foreach (var t in types.Where(t => t != typeof(RectTransform))) {
				AddComponent(t);
			}
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Refresh(this);
			return c;
		}

		void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			Engine.all.Add(c);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

		// The object itself, then its children depth first; inactive children only when asked for.
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var found = components.OfType<T>().ToList();
			foreach (var t in transform.children.Where(t => includeInactive || t.gameObject.active)) {
				found.AddRange(t.gameObject.GetComponentsInChildren<T>(includeInactive));
			}
			return found.ToArray();
		}

		// Copies the object with its children and components, fields copied and references inside the copy
		// pointed at the copy; no message is sent until the caller refreshes it.
		internal static GameObject Clone(GameObject original) {
			var map = new Dictionary<Object, Object>();
			Engine.hold++;
			var c = Copy(original, map);
			foreach (var pair in map.Where(p => p.Key is Component)) {
				CopyFields(pair.Key, pair.Value, map);
			}
			Engine.hold--;
			c.name = original.name + "(Clone)";
			return c;
		}

		static GameObject Copy(GameObject o, Dictionary<Object, Object> map) {
			var c = new GameObject(o.name, o.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			c.active = o.active;
			map[o] = c;
			map[o.transform] = c.transform;
			foreach (var k in o.components.Where(k => !(k is Transform))) {
				map[k] = c.AddComponent(k.GetType());
			}
			foreach (var t in o.transform.children) {
				Copy(t.gameObject, map).transform.SetParent(c.transform, false);
			}
			return c;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			if (from is Transform ft) {
				var tt = (Transform)to;
				tt.localPosition = ft.localPosition;
				tt.localScale = ft.localScale;
				tt.rotation = ft.rotation;
			}
			if (from is Behaviour fb) {
				((Behaviour)to).on = fb.on;
			}
			// Every instance field is copied, private ones too, unlike Unity, which copies only
			// serialized fields and leaves the rest as a new instance has them.
			for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Transform) && t != typeof(Component); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					var v = f.GetValue(from);
					f.SetValue(to, v is Object o && map.ContainsKey(o) ? map[o] : v);
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component {
		internal bool on = true;

		public bool enabled {
			get { return on; }
			set {
				on = value;
				Engine.Refresh(gameObject);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, isOn, started;
		internal List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine(routine);
			routines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine) {
			routine.done = true;
		}

		public void StopAllCoroutines() {
			routines.ForEach(c => c.done = true);
			routines.Clear();
		}

		// Calls one of Unity's messages (Awake, Start, Update, OnTriggerEnter2D ...) where the script has it.
		internal object Send(string message, params object[] args) {
			var m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// An exception thrown by the message passes through Send as thrown and stops the whole
			// frame, unlike Unity, which logs it and goes on with the other scripts.
			return m == null ? null : m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
		}
	}

	public class Transform : Component {
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		/// <summary>
		/// Rotation is kept, but position and lossyScale ignore it, unlike Unity, where a parent's
		/// rotation turns its children's positions.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;

		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
			set { localPosition = parent == null ? value : Divide(value - parent.position, parent.lossyScale); }
		}

		static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

		List<Transform> siblings { get { return parent == null ? Engine.roots : parent.children; } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays) {
			var pos = position;
			var scale = lossyScale;
			siblings.Remove(this);
			parent = p;
			siblings.Add(this);
			if (worldPositionStays) {
				position = pos;
				localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
			}
			Engine.Refresh(gameObject);
		}

		public int GetSiblingIndex() { return siblings.IndexOf(this); }

		public void SetSiblingIndex(int index) {
			var s = siblings;
			s.Remove(this);
			s.Insert(Math.Clamp(index, 0, s.Count), this);
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Vector2 anchorMin, anchorMax;
		/// <summary>
		/// This treats sizeDelta as the whole size around a centred pivot and ignores anchors,
		/// unlike Unity, which derives rect from anchors, sizeDelta and pivot.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
