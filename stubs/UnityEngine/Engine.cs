// Stand-in for the Unity engine's player loop and services (messages, coroutines, scenes, time, random,
// input, physics triggers, settings, log, network); written from the game's calls, it is not Unity.
// Engine is the host's side: play/ and the tests register scenes, load them and run frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace UnityEngine {
	public static class Engine {
		internal static List<Transform> roots = new List<Transform>();
		internal static List<Component> all = new List<Component>();
		internal static int hold;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		static AsyncOperation loading;
		static string loadingName;

		public static void Register(string scene, Action build) { scenes[scene] = build; }

		// The current scene's objects leave play and the scene registered under that name is built.
		public static void Load(string scene) {
			foreach (var r in roots.ToArray()) {
				Destroy(r.gameObject);
			}
			roots.Clear();
			all.RemoveAll(c => c.destroyed);
			touching.Clear();
			loading = null;
			scenes[scene]();
		}

		internal static AsyncOperation LoadAsync(string scene) {
			loadingName = scene;
			return loading = new AsyncOperation();
		}

		static void Destroy(GameObject go) {
			foreach (var t in go.GetComponentsInChildren<Transform>(true)) {
				t.gameObject.destroyed = true;
				t.gameObject.components.ForEach(c => c.destroyed = true);
			}
			Refresh(go);
		}

		// Sends Awake, OnEnable and OnDisable as the object's place in play has changed, and stops the
		// coroutines of what has left it.
		internal static void Refresh(GameObject go) {
			if (hold > 0) {
				return;
			}
			bool live = go.activeInHierarchy && !go.destroyed;
			foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (live && !b.awoken) {
					b.awoken = true;
					b.Send("Awake");
				}
				bool on = live && b.enabled;
				if (on && !b.isOn) {
					b.isOn = true;
					b.Send("OnEnable");
				} else if (!on && b.isOn) {
					b.isOn = false;
					b.Send("OnDisable");
				}
				if (!live) {
					b.StopAllCoroutines();
				}
			}
			foreach (var t in go.transform.children.ToArray()) {
				Refresh(t.gameObject);
			}
		}

		/// <summary>
		/// deltaTime is whatever the caller passes, unlike Unity, which measures the frame.
		/// </summary>
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			if (loading != null && ++loading.steps >= 10) {
				var done = loading;
				Load(loadingName);
				done.isDone = true;
			}
			foreach (var b in Live()) {
				if (!b.started) {
					b.started = true;
					if (b.Send("Start") is IEnumerator e) {
						b.StartCoroutine(e);
					}
				}
			}
			foreach (var b in Live()) {
				if (b.isOn) {
					b.Send("Update");
				}
			}
			Resume(false);
			foreach (var g in all.OfType<HorizontalLayoutGroup>()) {
				g.Layout();
			}
			Triggers();
			Resume(true);
			Input.touches.Clear();
		}

		static MonoBehaviour[] Live() { return all.OfType<MonoBehaviour>().Where(b => b.isOn).ToArray(); }

		static void Resume(bool frameEnd) {
			foreach (var b in all.OfType<MonoBehaviour>().ToArray()) {
				foreach (var c in b.routines.ToArray()) {
					if (!c.done && c.Ready(frameEnd)) {
						c.Step();
					}
				}
				b.routines.RemoveAll(c => c.done);
			}
		}

		// After the updates, each pair of colliders that starts to overlap gets OnTriggerEnter2D on both sides.
		static void Triggers() {
			// Any two live box colliders trigger each other, unlike Unity, which needs a trigger
			// collider and a Rigidbody2D on one side. OnTriggerStay2D and OnTriggerExit2D are
			// never sent.
			var live = all.OfType<BoxCollider2D>().Where(c => c.live).ToArray();
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < live.Length; i++) {
				for (int j = i + 1; j < live.Length; j++) {
					if (live[i].Overlaps(live[j])) {
						now.Add((live[i], live[j]));
					}
				}
			}
			var entered = now.Where(p => !touching.Contains(p)).ToList();
			touching = now;
			foreach (var (a, b) in entered) {
				Trigger(a, b);
				Trigger(b, a);
			}
			touching.RemoveWhere(p => !p.Item1.live || !p.Item2.live);
		}

		static void Trigger(Collider2D self, Collider2D other) {
			if (!self.live || !other.live) {
				return;
			}
			foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().Where(b => b.isOn).ToArray()) {
				b.Send("OnTriggerEnter2D", other);
			}
		}
	}

	public class YieldInstruction {}

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction {}

	public class AsyncOperation : YieldInstruction {
		internal int steps;
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1 : Math.Min(steps, 9) / 10f; } }
	}

	public class Coroutine : YieldInstruction {
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		float until;
		int frame;
		internal bool done;

		internal Coroutine(IEnumerator routine) { stack.Push(routine); }

		internal bool Ready(bool frameEnd) {
			if (wait is WaitForEndOfFrame) {
				return frameEnd;
			}
			if (frameEnd || frame == Time.frameCount) {
				return false;
			}
			if (wait is AsyncOperation a) {
				return a.isDone;
			}
			if (wait is WWW w) {
				return w.isDone;
			}
			return Time.time >= until;
		}

		// Runs to the next yield; a yielded IEnumerator runs nested until it ends.
		internal void Step() {
			while (!done && stack.Count > 0) {
				if (!stack.Peek().MoveNext()) {
					stack.Pop();
					continue;
				}
				if (done) {
					return;
				}
				wait = stack.Peek().Current;
				if (wait is IEnumerator nested) {
					stack.Push(nested);
					continue;
				}
				frame = Time.frameCount;
				until = Time.time + (wait is WaitForSeconds s ? s.seconds : 0);
				return;
			}
			done = true;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static void InitState(int seed) { random = new System.Random(seed); }
		public static int Range(int min, int max) { return random.Next(min, max); }
		/// <summary>
		/// The maximum is never returned here, unlike Unity's float Range, which includes it.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public enum SystemLanguage { English, Russian }

	public static class Application {
		/// <summary>
		/// Only English and Russian are told apart, from the UI culture; any other language reads
		/// as English, unlike Unity, which reports it.
		/// </summary>
		public static SystemLanguage systemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
		public static bool isEditor;
		public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "persistentData")).FullName;
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1080 by 1920 here, unlike Unity, which reports the real screen.
		/// </summary>
		public static int width = 1080, height = 1920;
	}

	public static class PlayerPrefs {
		static Dictionary<string, string> values = new Dictionary<string, string>();
		/// <summary>
		/// Values live in memory only and are lost when the process ends, unlike Unity, which saves
		/// them.
		/// </summary>
		public static string GetString(string key) { return values.TryGetValue(key, out var v) ? v : ""; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	// Touches last one frame; the host taps through Tap.
	public static class Input {
		internal static List<Touch> touches = new List<Touch>();
		public static int touchCount { get { return touches.Count; } }
		/// <summary>
		/// These are fixed: the mouse sits at zero and no button is ever down.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static void Tap(Vector2 screenPosition) { touches.Add(new Touch { position = screenPosition, phase = TouchPhase.Began }); }
	}

	public static class Physics2D {
		public static Collider2D OverlapPoint(Vector2 point) {
			return Engine.all.OfType<BoxCollider2D>().FirstOrDefault(c => c.live && c.Contains(point));
		}
	}

	public class HideInInspector : Attribute {}

	// A real GET through HttpClient, which follows the http_proxy setting.
	public class WWW : IDisposable {
		Task task;

		public WWW(string url) {
			task = Task.Run(async () => {
				using (var client = new HttpClient()) {
					(await client.GetAsync(url)).EnsureSuccessStatusCode();
				}
			});
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return task.IsFaulted ? task.Exception.InnerException.Message : null; } }
		public void Dispose() { task.Dispose(); }
	}
}
