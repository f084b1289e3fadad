// Part of the stand-in for the Unity engine: the fixed physics step behind Rigidbody, Collider and Joint.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Each fixed step (after FixedUpdate): joints take their pose, bodies integrate, joints hold or
	/// break, then the world boxes of the enabled colliders on active objects are paired. Solid pairs
	/// with a non-kinematic body are pushed apart along the axis of least overlap, the largest overlaps
	/// first, and lose the velocity into each other; they get OnCollisionEnter/Stay/Exit while within
	/// Skin of each other. Pairs with a trigger (and a rigidbody on a side) get OnTriggerEnter/Stay/Exit
	/// while the boxes overlap. Messages go by SendMessage (an IEnumerator handler runs as a coroutine,
	/// disabled behaviours get them too) to the collider's object and, when the rigidbody sits on a
	/// parent, to the rigidbody's object too. Exit also comes when a side is disabled or destroyed.
	/// </summary>
	internal static class PhysicsWorld {
		/// <summary>Solid boxes this close count as touching without being pushed.</summary>
		const float Skin = 0.01f;
		/// <summary>Touching boxes must share a face at least this wide, so corners and seams don't count.</summary>
		const float FaceEps = 1e-4f;
		const int Rounds = 4;
		const int Enter = 0, Stay = 1, Exit = 2;
		static readonly string[] triggerNames = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };
		static readonly string[] collisionNames = { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" };

		internal static readonly HashSet<long> ignoredPairs = new HashSet<long>();
		internal static readonly bool[,] ignoredLayers = new bool[32, 32];
		static Dictionary<(long, bool), Pair> pairs = new Dictionary<(long, bool), Pair>();

		// The step's colliders and, per rigidbody, the indices of its colliders.
		static Shape[] shapes = new Shape[0];
		static Dictionary<Rigidbody, List<int>> parts = new Dictionary<Rigidbody, List<int>>(ReferenceEqualityComparer.Instance);

		struct Shape {
			public Collider collider;
			public Rigidbody body;
			public Vector3 min, max;
		}

		/// <summary>A touching pair; side a is whichever collider came first when the pair began.</summary>
		class Pair {
			public Collider a, b;
			public Rigidbody bodyA, bodyB;
			// What Collision.gameObject / transform show for each side, kept for after it is destroyed.
			public GameObject objectA, objectB;
			public Transform transformA, transformB;
			public bool trigger;
		}

		struct Event {
			public Pair pair;
			public int phase;
			public bool hasContact;
			public Vector3 point, normal;   // normal from b into a
		}

#pragma warning disable CA2255 // the engine's own subsystems hook in this way, as the host expects
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init() {
			Host.physicsStep += Step;
			Host.reset += Reset;
		}
#pragma warning restore CA2255

		static void Reset() {
			pairs.Clear();
			ignoredPairs.Clear();
			Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
			Physics.gravity = Physics.defaultGravity;
			Physics.raycastsHitTriggers = true;
			shapes = new Shape[0];
			parts.Clear();
		}

		internal static long PairKey(Collider a, Collider b) {
			long x = a.Id, y = b.Id;
			return x < y ? (x << 32) | y : (y << 32) | x;
		}

		static List<T> Live<T>() where T : Component {
			List<T> list = new List<T>();
			foreach (Object o in Object.FindObjectsOfType(typeof(T))) {
				T c = o as T;
				if (c != null && c.gameObject.activeInHierarchy) list.Add(c);
			}
			return list;
		}

		internal static List<Collider> LiveColliders() {
			List<Collider> list = Live<Collider>();
			list.RemoveAll(c => !c.enabled);
			return list;
		}

		static void Step(float dt) {
			if (dt <= 0f) return;
			List<Joint> joints = Live<Joint>();
			foreach (Joint j in joints) j.Anchor();
			foreach (Rigidbody body in Live<Rigidbody>()) body.Integrate(dt);
			foreach (Joint j in joints) j.Enforce(dt);

			List<Collider> colliders = LiveColliders();
			int n = colliders.Count;
			shapes = new Shape[n];
			parts.Clear();
			int[] order = new int[n];
			for (int i = 0; i < n; i++) {
				Collider c = colliders[i];
				shapes[i].collider = c;
				c.WorldBox(out shapes[i].min, out shapes[i].max);
				Rigidbody body = c.attachedRigidbody;
				shapes[i].body = body;
				if (body != null) {
					List<int> list;
					if (!parts.TryGetValue(body, out list)) parts[body] = list = new List<int>();
					list.Add(i);
				}
				order[i] = i;
			}

			// Sweep along x for pairs within Skin of each other that may interact.
			Array.Sort(order, (p, q) => shapes[p].min.x.CompareTo(shapes[q].min.x));
			List<(int, int)> candidates = new List<(int, int)>();
			for (int s = 0; s < n; s++) {
				int i = order[s];
				for (int u = s + 1; u < n; u++) {
					int j = order[u];
					if (shapes[j].min.x > shapes[i].max.x + Skin) break;
					if (MinOf(Overlap(i, j)) > -Skin && Interacts(i, j)) candidates.Add((i, j));
				}
			}

			// Push solid pairs apart, the largest overlaps first, so a body on a row of boxes rests on
			// their tops instead of catching on the seams; a few rounds settle stacks.
			List<(int, int, float)> deep = new List<(int, int, float)>();
			for (int round = 0; round < Rounds; round++) {
				deep.Clear();
				foreach ((int i, int j) in candidates) {
					if (shapes[i].collider.isTrigger || shapes[j].collider.isTrigger) continue;
					Vector3 o = Overlap(i, j);
					if (MinOf(o) > FaceEps) deep.Add((i, j, o.x * o.y * o.z));
				}
				if (deep.Count == 0) break;
				deep.Sort((p, q) => q.Item3.CompareTo(p.Item3));
				foreach ((int i, int j, float _) in deep) Separate(i, j);
			}

			// Work out which pairs touch now, then send the messages.
			Dictionary<(long, bool), Pair> now = new Dictionary<(long, bool), Pair>();
			List<Event> events = new List<Event>();
			foreach ((int i, int j) in candidates) {
				Collider ci = shapes[i].collider, cj = shapes[j].collider;
				bool trigger = ci.isTrigger || cj.isTrigger;
				Vector3 o = Overlap(i, j);
				if (trigger ? MinOf(o) <= 0f : !Touching(o)) continue;
				(long, bool) key = (PairKey(ci, cj), trigger);
				Pair p;
				bool stay = pairs.TryGetValue(key, out p);
				if (!stay) p = new Pair { a = ci, b = cj, trigger = trigger };
				int ia = ReferenceEquals(p.a, ci) ? i : j, ib = ia == i ? j : i;
				Refresh(p, ia, ib);
				now[key] = p;
				Event e = new Event { pair = p, phase = stay ? Stay : Enter };
				if (!trigger) {
					float depth, sign;
					int axis = ContactAxis(ia, ib, 7, out depth, out sign);
					e.hasContact = true;
					e.normal = Unit(axis, sign);
					e.point = (Vector3.Max(shapes[ia].min, shapes[ib].min) + Vector3.Min(shapes[ia].max, shapes[ib].max)) * 0.5f;
				}
				events.Add(e);
			}
			foreach (KeyValuePair<(long, bool), Pair> old in pairs)
				if (!now.ContainsKey(old.Key)) events.Add(new Event { pair = old.Value, phase = Exit });
			pairs = now;
			foreach (Event e in events) Fire(e);
		}

		static Vector3 Overlap(int i, int j) {
			return Vector3.Min(shapes[i].max, shapes[j].max) - Vector3.Max(shapes[i].min, shapes[j].min);
		}

		static float MinOf(Vector3 v) { return Mathf.Min(v.x, Mathf.Min(v.y, v.z)); }

		/// <summary>Overlapping, or apart by less than Skin along one axis while sharing a face on the others.</summary>
		static bool Touching(Vector3 o) {
			int thin = (o.x <= FaceEps ? 1 : 0) + (o.y <= FaceEps ? 1 : 0) + (o.z <= FaceEps ? 1 : 0);
			return thin == 0 || (thin == 1 && MinOf(o) > -Skin);
		}

		static bool Dynamic(Rigidbody body) { return !ReferenceEquals(body, null) && !body.isKinematic; }

		/// <summary>Unity's rules: a rigidbody on a side, not the same body, layers and pair not ignored,
		/// and for solid pairs a non-kinematic body on a side.</summary>
		static bool Interacts(int i, int j) {
			Rigidbody ri = shapes[i].body, rj = shapes[j].body;
			if (ReferenceEquals(ri, rj)) return false;
			Collider ci = shapes[i].collider, cj = shapes[j].collider;
			if (ignoredLayers[ci.gameObject.layer & 31, cj.gameObject.layer & 31]) return false;
			if (ignoredPairs.Count > 0 && ignoredPairs.Contains(PairKey(ci, cj))) return false;
			if (ci.isTrigger || cj.isTrigger) return true;
			return Dynamic(ri) || Dynamic(rj);
		}

		static float InverseMass(Rigidbody body, int axis) {
			return Dynamic(body) && !body.FrozenPosition(axis) ? 1f / body.mass : 0f;
		}

		/// <summary>
		/// The axis (among those in the mask) along which i leaves j by the shortest move; depth is that
		/// move (negative when apart), sign the direction i moves along the axis.
		/// </summary>
		static int ContactAxis(int i, int j, int axisMask, out float depth, out float sign) {
			int axis = -1;
			depth = float.PositiveInfinity;
			sign = 1f;
			for (int k = 0; k < 3; k++) {
				if ((axisMask & (1 << k)) == 0) continue;
				float up = Get(shapes[j].max, k) - Get(shapes[i].min, k);
				float down = Get(shapes[i].max, k) - Get(shapes[j].min, k);
				float d = Mathf.Min(up, down);
				if (d < depth) {
					depth = d;
					axis = k;
					sign = up <= down ? 1f : -1f;
				}
			}
			return axis;
		}

		static void Separate(int i, int j) {
			if (MinOf(Overlap(i, j)) <= 0f) return;
			Rigidbody a = shapes[i].body, b = shapes[j].body;
			int mask = 0;
			for (int k = 0; k < 3; k++)
				if (InverseMass(a, k) + InverseMass(b, k) > 0f) mask |= 1 << k;
			float depth, sign;
			int axis = ContactAxis(i, j, mask, out depth, out sign);
			if (axis < 0 || depth <= 0f) return;
			float wa = InverseMass(a, axis), wb = InverseMass(b, axis), total = wa + wb;
			Vector3 normal = Unit(axis, sign);
			if (wa > 0f) Shift(a, normal * (depth * wa / total));
			if (wb > 0f) Shift(b, normal * (-depth * wb / total));
			float approach = Vector3.Dot(Motion(a) - Motion(b), normal);
			if (approach < 0f) {
				float impulse = -approach / total;
				if (wa > 0f) a.velocity += normal * (impulse * wa);
				if (wb > 0f) b.velocity -= normal * (impulse * wb);
			}
		}

		static Vector3 Motion(Rigidbody body) {
			if (ReferenceEquals(body, null)) return Vector3.zero;
			return body.isKinematic ? body.stepVelocity : body.velocity;
		}

		static void Shift(Rigidbody body, Vector3 delta) {
			body.transform.position += delta;
			List<int> list;
			if (!parts.TryGetValue(body, out list)) return;
			foreach (int k in list) {
				shapes[k].min += delta;
				shapes[k].max += delta;
			}
		}

		static void Refresh(Pair p, int ia, int ib) {
			p.bodyA = shapes[ia].body;
			p.bodyB = shapes[ib].body;
			p.transformA = p.bodyA != null ? p.bodyA.transform : p.a.transform;
			p.transformB = p.bodyB != null ? p.bodyB.transform : p.b.transform;
			p.objectA = p.transformA.gameObject;
			p.objectB = p.transformB.gameObject;
		}

		static void Fire(Event e) {
			Pair p = e.pair;
			if (p.trigger) {
				Send(p.a, p.bodyA, triggerNames[e.phase], p.b);
				Send(p.b, p.bodyB, triggerNames[e.phase], p.a);
			} else {
				Send(p.a, p.bodyA, collisionNames[e.phase], MakeCollision(e, true));
				Send(p.b, p.bodyB, collisionNames[e.phase], MakeCollision(e, false));
			}
		}

		static Collision MakeCollision(Event e, bool forA) {
			Pair p = e.pair;
			Collision c = new Collision();
			c.m_Collider = forA ? p.b : p.a;
			c.m_Rigidbody = forA ? p.bodyB : p.bodyA;
			c.m_GameObject = forA ? p.objectB : p.objectA;
			c.m_Transform = forA ? p.transformB : p.transformA;
			Rigidbody self = forA ? p.bodyA : p.bodyB;
			c.m_RelativeVelocity = StepVelocity(c.m_Rigidbody) - StepVelocity(self);
			if (e.hasContact) {
				ContactPoint point = new ContactPoint();
				point.m_Point = e.point;
				point.m_Normal = forA ? e.normal : Vector3.zero - e.normal;   // no -0 components
				point.m_This = forA ? p.a : p.b;
				point.m_Other = c.m_Collider;
				c.m_Contacts = new ContactPoint[] { point };
			} else {
				c.m_Contacts = new ContactPoint[0];
			}
			return c;
		}

		static Vector3 StepVelocity(Rigidbody body) {
			return body != null ? body.stepVelocity : Vector3.zero;
		}

		/// <summary>To the collider's object, and to the rigidbody's when that is another (a parent).</summary>
		static void Send(Collider side, Rigidbody body, string message, object arg) {
			if (side == null) return;
			GameObject go = side.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && !ReferenceEquals(body.gameObject, go)) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Hits of the ray with the live colliders' world boxes within distance.</summary>
		internal static List<RaycastHit> RayHits(Vector3 origin, Vector3 direction, float distance, int layerMask) {
			List<RaycastHit> hits = new List<RaycastHit>();
			float length = direction.magnitude;
			if (length < 1e-9f) return hits;
			Vector3 d = direction / length;
			foreach (Collider c in LiveColliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && !Physics.raycastsHitTriggers) continue;
				Vector3 min, max;
				c.WorldBox(out min, out max);
				float t;
				Vector3 normal;
				if (RayBox(origin, d, min, max, out t, out normal) && t <= distance)
					hits.Add(new RaycastHit { point = origin + d * t, normal = normal, distance = t, collider = c });
			}
			return hits;
		}

		/// <summary>Slab test; false when the ray starts inside the box.</summary>
		static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float hitT, out Vector3 normal) {
			float near = 0f, far = float.PositiveInfinity, side = 0f;
			int axis = -1;
			hitT = 0f;
			normal = Vector3.zero;
			for (int k = 0; k < 3; k++) {
				float ok = Get(o, k), dk = Get(d, k), lo = Get(min, k), hi = Get(max, k);
				if (Mathf.Abs(dk) < 1e-12f) {
					if (ok < lo || ok > hi) return false;
					continue;
				}
				float t1 = (lo - ok) / dk, t2 = (hi - ok) / dk, s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > near) { near = t1; axis = k; side = s; }
				if (t2 < far) far = t2;
				if (near > far) return false;
			}
			if (axis < 0) return false;
			hitT = near;
			normal = Unit(axis, side);
			return true;
		}

		static float Get(Vector3 v, int k) { return k == 0 ? v.x : k == 1 ? v.y : v.z; }

		static Vector3 Unit(int k, float s) {
			return k == 0 ? new Vector3(s, 0f, 0f) : k == 1 ? new Vector3(0f, s, 0f) : new Vector3(0f, 0f, s);
		}
	}
}
