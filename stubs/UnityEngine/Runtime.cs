// Stand-in for Unity's player loop (messages, Invoke, coroutines, destruction), and the host-side entry that is not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	static class Runtime {
		internal class Invocation {
			public MonoBehaviour target;
			public string method;
			public float time, repeatRate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<string> errors = new List<string>();
		internal static bool running;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		static MethodInfo Find(Type type, string name, int argCount) {
			string key = type.FullName + "." + name + "/" + argCount;
			if (!methods.TryGetValue(key, out MethodInfo m)) {
				for (Type t = type; m == null && t != null; t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= argCount)
						.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				}
				methods[key] = m;
			}
			return m;
		}

		// Calls a message by name, as Unity does, private methods too; an exception is logged and the game goes on.
		internal static object Send(Component target, string name, params object[] args) {
			MethodInfo m = Find(target.GetType(), name, args.Length);
			if (m == null) return null;
			try {
				return m.Invoke(target, args.Take(m.GetParameters().Length).ToArray());
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
				return null;
			}
		}

		static void Report(Exception e) {
			errors.Add(e.ToString());
			Console.Error.WriteLine(e);
		}

		internal static void Awake(Component c) {
			if (c is MonoBehaviour b && !b.awoken && !b.gameObject.isPrefab) {
				b.awoken = true;
				Send(b, "Awake");
			}
		}

		static bool Live(Component c) {
			return c && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy && !c.gameObject.isPrefab;
		}

		static void Broadcast(string message) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
				if (Live(b)) Send(b, message);
			}
		}

		internal static void Resume(Coroutine c) {
			c.lastFrame = Time.frameCount;
			c.waitingFor = null;
			c.resumeTime = 0f;
			try {
				c.done = !c.routine.MoveNext();
			} catch (Exception e) {
				Report(e);
				c.done = true;
			}
			if (c.done) return;
			object current = c.routine.Current;
			if (current is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
			else if (current is IEnumerator nested) c.waitingFor = c.owner.StartCoroutine(nested);
			else if (current is Coroutine other) c.waitingFor = other;
		}

		internal static void Step() {
			Time.Advance();
			Physics.Step();
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
				if (Live(b) && !b.started) {
					b.started = true;
					Send(b, "Start");
					// As on a phone, what starts with the app then hears that it is not paused.
					if (Time.frameCount == 1) Send(b, "OnApplicationPause", false);
				}
			}
			Broadcast("Update");
			foreach (Invocation i in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList()) {
				if (!invokes.Contains(i)) continue;
				if (i.repeatRate >= 0f) i.time += i.repeatRate;
				else invokes.Remove(i);
				if (i.target) Send(i.target, i.method);
				else invokes.Remove(i);
			}
			foreach (Coroutine c in coroutines.ToList()) {
				// Only a destroyed owner ends a coroutine here; Unity also stops a behaviour's
				// coroutines when its object is deactivated, which this stub does not.
				if (!c.owner) c.done = true;
				bool waiting = c.waitingFor is Coroutine other && !other.done;
				if (!c.done && !waiting && c.resumeTime <= Time.time && c.lastFrame < Time.frameCount) Resume(c);
			}
			coroutines.RemoveAll(c => c.done);
			Broadcast("LateUpdate");
			foreach (var pair in destroyQueue.Where(p => p.Value <= Time.time).ToList()) {
				destroyQueue.Remove(pair);
				DestroyNow(pair.Key);
			}
			Input.touches = new Touch[0];
		}

		/// <summary>
		/// Unlike Unity, this sends no OnDestroy message to the behaviours being destroyed.
		/// </summary>
		static void DestroyNow(Object obj) {
			if (!obj) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				components.RemoveAll(c => c.gameObject == go);
				go.transform.SetParent(null, false);
				objects.Remove(go);
			} else {
				Component c = (Component)obj;
				c.gameObject.components.Remove(c);
				components.Remove(c);
			}
			obj.destroyed = true;
		}

		internal static void Clear() {
			objects.Clear();
			components.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			errors.Clear();
			running = false;
		}
	}

	// The host's side, not Unity's: the example and the tests load the built scene, step frames, set touches.
	public static class Host {
		public static IList<string> Errors { get { return Runtime.errors; } }

		public static IEnumerable<Component> Components(bool withPrefabs) {
			return Runtime.components.Where(c => c && (withPrefabs || !c.gameObject.isPrefab)).ToList();
		}

		public static void Clear() {
			Runtime.Clear();
			Time.Reset();
			Physics.Reset();
			PlayerPrefs.Reload();
		}

		public static void MakePrefab(GameObject go) {
			go.prefab = true;
		}

		public static void Load() {
			Runtime.running = true;
			foreach (Component c in Runtime.components.ToList()) Runtime.Awake(c);
		}

		public static void Step() {
			Runtime.Step();
		}

		public static void SetTouches(params Touch[] touches) {
			Input.touches = touches;
		}

		public static void Pause(bool paused) {
			foreach (MonoBehaviour b in Components(false).OfType<MonoBehaviour>()) Runtime.Send(b, "OnApplicationPause", paused);
		}

		public static void Quit() {
			PlayerPrefs.Save();
		}
	}
}
