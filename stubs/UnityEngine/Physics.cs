// Stand-in for Unity's physics on box colliders: raycasts, sphere checks and trigger messages (rotation and scale ignored).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 min { get { return transform.position + center - size / 2f; } }
		internal Vector3 max { get { return transform.position + center + size / 2f; } }
	}

	public static class Physics {
		const float touchTolerance = 1e-4f;
		static readonly HashSet<int> ignoredLayerPairs = new HashSet<int>();
		static HashSet<Tuple<BoxCollider, BoxCollider>> overlaps = new HashSet<Tuple<BoxCollider, BoxCollider>>();

		internal static void Reset() {
			ignoredLayerPairs.Clear();
			overlaps.Clear();
		}

		static List<BoxCollider> Live(int layerMask) {
			return Runtime.components.OfType<BoxCollider>()
				.Where(c => c && c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.isPrefab && (layerMask & 1 << c.gameObject.layer) != 0).ToList();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2) {
			ignoredLayerPairs.Add(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		static bool Ignored(int layer1, int layer2) {
			return ignoredLayerPairs.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (BoxCollider c in Live(layerMask)) {
				// Because near starts at 0, a ray whose origin lies inside a box hits that box at
				// distance 0; Unity's raycasts do not detect a collider that contains the ray's
				// origin.
				float near = 0f, far = maxDistance;
				Vector3 min = c.min, max = c.max;
				if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
					&& Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
					&& Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)
					&& near < hitInfo.distance) {
					hitInfo = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far) {
			if (Math.Abs(direction) < 1e-9f) return origin >= min && origin <= max;
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask) {
			return Live(layerMask).Any(c => {
				Vector3 min = c.min, max = c.max;
				Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				return (closest - position).sqrMagnitude < radius * radius;
			});
		}

		static bool Overlap(BoxCollider a, BoxCollider b) {
			Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
			return aMin.x < bMax.x - touchTolerance && bMin.x < aMax.x - touchTolerance
				&& aMin.y < bMax.y - touchTolerance && bMin.y < aMax.y - touchTolerance
				&& aMin.z < bMax.z - touchTolerance && bMin.z < aMax.z - touchTolerance;
		}

		// A trigger message goes to the behaviours on the collider's object and its parents.
		static void SendToParents(Collider c, string message, Collider other) {
			for (Transform t = c.transform; t != null; t = t.parent) {
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Runtime.Send(b, message, other);
			}
		}

		// Compares this frame's overlapping pairs with the last frame's and sends OnTriggerEnter / OnTriggerExit.
		internal static void Step() {
			List<BoxCollider> live = Live(~0);
			var now = new HashSet<Tuple<BoxCollider, BoxCollider>>();
			for (int i = 0; i < live.Count; i++) {
				for (int j = i + 1; j < live.Count; j++) {
					BoxCollider a = live[i], b = live[j];
					// Any two live overlapping boxes on layers that are not ignored count here,
					// with none of the trigger flag or Rigidbody that Unity requires, and no
					// OnTriggerStay is ever sent.
					if (a.gameObject != b.gameObject && !Ignored(a.gameObject.layer, b.gameObject.layer) && Overlap(a, b)) now.Add(Tuple.Create(a, b));
				}
			}
			HashSet<Tuple<BoxCollider, BoxCollider>> last = overlaps;
			overlaps = now;
			foreach (var pair in now.Where(p => !last.Contains(p))) {
				SendToParents(pair.Item1, "OnTriggerEnter", pair.Item2);
				SendToParents(pair.Item2, "OnTriggerEnter", pair.Item1);
			}
			foreach (var pair in last.Where(p => !now.Contains(p) && p.Item1 && p.Item2)) {
				SendToParents(pair.Item1, "OnTriggerExit", pair.Item2);
				SendToParents(pair.Item2, "OnTriggerExit", pair.Item1);
			}
		}
	}
}
