// Stand-in for Unity's object model: objects, components, the hierarchy, prefab copies and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}

	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : other == null && !this;
		}

		public override int GetHashCode() {
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString() {
			return name;
		}

		public static Object Instantiate(Object original) {
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Clone(original, position, rotation);
		}

		public static void Destroy(Object obj, float t = 0f) {
			if (obj) Runtime.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static T[] FindObjectsOfType<T>() where T : Component {
			return Runtime.components.OfType<T>().Where(c => c && c.gameObject.activeInHierarchy && !c.gameObject.isPrefab).ToArray();
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map) {
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			}
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (Runtime.running) {
				foreach (Component c in copy.GetComponentsInChildren<Component>(true)) Runtime.Awake(c);
			}
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (!(c is Transform)) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			}
			foreach (Transform child in source.transform) {
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static void CopyFields(object source, object copy, Dictionary<Object, Object> map) {
			for (Type t = source.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(source), map));
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f) {
			return !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map) {
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			// Unity does not serialize delegate fields, so a Unity clone gets none; this stub
			// copies them and rebinds any delegate whose target lies in the copied tree to that
			// target's copy.
			if (value is Delegate d) {
				return d.Target is Object target && map.TryGetValue(target, out Object newTarget) ? Delegate.CreateDelegate(d.GetType(), newTarget, d.Method) : d;
			}
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (value is IList list && type.IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (type.IsClass && (type.Attributes & TypeAttributes.Serializable) != 0 && !(value is string)) {
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") {}

		public GameObject(string name) {
			this.name = name;
			Runtime.objects.Add(this);
			transform = (Transform)Attach(new Transform());
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool isPrefab { get { return prefab || (transform.parent != null && transform.parent.gameObject.isPrefab); } }

		public void SetActive(bool value) {
			// Unlike Unity, changing the active state here sends no OnEnable or OnDisable message.
			active = value;
		}

		internal Component Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			Runtime.components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			Component c = Attach((Component)Activator.CreateInstance(componentType));
			// Unity awakes an added component only once its object is active; this stub awakes it
			// at once whenever the scene is loaded and the object is not a prefab.
			if (Runtime.running && !isPrefab) Runtime.Awake(c);
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) {
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, found);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject FindWithTag(string tag) {
			return Runtime.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy && !o.isPrefab);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// This is a plain field, so changing it sends no OnEnable or OnDisable message, unlike
		/// Unity's property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void Invoke(string methodName, float time) {
			InvokeRepeating(methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Runtime.invokes.Add(new Runtime.Invocation { target = this, method = methodName, time = Time.time + time, repeatRate = repeatRate });
		}

		public void CancelInvoke() {
			Runtime.invokes.RemoveAll(i => i.target == this);
		}

		public void CancelInvoke(string methodName) {
			Runtime.invokes.RemoveAll(i => i.target == this && i.method == methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine { owner = this, routine = routine };
			Runtime.coroutines.Add(c);
			Runtime.Resume(c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine((IEnumerator)Runtime.Send(this, methodName));
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			return StartCoroutine((IEnumerator)Runtime.Send(this, methodName, value));
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in Runtime.coroutines) {
				if (c.owner == this) c.done = true;
			}
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingFor;
		internal float resumeTime;
		internal int lastFrame = -1;
		internal bool done;
	}

	public sealed class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable {
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;
		Transform parentValue;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		/// <summary>
		/// Unlike Unity, rotation here ignores every parent's rotation and simply returns the local
		/// rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Vector3 position {
			// World position here is the sum of the local positions up the hierarchy, whereas
			// Unity also applies each parent's rotation and scale.
			get { return parentValue == null ? localPositionValue : parentValue.position + localPositionValue; }
			set { localPositionValue = parentValue == null ? value : value - parentValue.position; }
		}

		public Transform parent {
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 world = position;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			// This adds Euler angles, whereas Unity's Rotate multiplies the local rotation by
			// Quaternion.Euler of the given angles; results can differ when turning about more
			// than one axis.
			localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
		}

		public void LookAt(Transform target) {
			Vector3 d = target.position - position;
			float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
			float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
			rotation = Quaternion.Euler(pitch, yaw, 0f);
		}
	}
}
