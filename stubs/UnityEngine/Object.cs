// Stand-in for the Unity engine API: Object, GameObject, Component, Behaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool dead;
		string m_name = "";
		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool Null(Object o) { return (object)o == null || o.dead; }
		public static bool operator ==(Object a, Object b) { return Null(a) ? Null(b) : !Null(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Null(o); }
		public override bool Equals(object o) { return o is Object b ? this == b : o == null && Null(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal virtual Object Copy() { Object o = (Object)MemberwiseClone(); o.dead = false; return o; }

		public static Object Instantiate(Object original)
		{
			if (original is GameObject g) return GameObject.Clone(g);
			Object k = original.Copy();
			k.name = original.name + "(Clone)";
			return k;
		}

		/// <summary>
		/// Only components of active, live GameObjects are collected, so asking for GameObject
		/// gives an empty array, whereas Unity returns every loaded object of any Object type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (GameObject g in EngineHost.objs.ToArray())
				if (!g.dead && g.activeInHierarchy) foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) l.Add(c);
			Object[] a = (Object[])Array.CreateInstance(type, l.Count);
			for (int i = 0; i < a.Length; i++) a[i] = l[i];
			return a;
		}

		/// <summary>
		/// Destruction happens at once here, children and each MonoBehaviour's Gone included, while
		/// Unity delays it until after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (!o) return;
			if (o is GameObject g) g.Kill(true);
			else o.dead = true;
		}

		public static void DestroyImmediate(Object o) { Destroy(o); }

		/// <summary>
		/// A component passed here is ignored, whereas Unity keeps the component's GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { if (o is GameObject g) g.keep = true; }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool keep, prefab;
		bool m_active = true;
		public int layer { get; set; }
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			EngineHost.objs.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get { return m_active; } }
		public bool active { get { return activeInHierarchy; } }
		internal bool activeInHierarchy { get { return m_active && !dead && (transform.p == null || transform.p.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			Refresh();
		}

		public void SetActiveRecursively(bool state)
		{
			Walk(g => g.m_active = state);
			Refresh();
		}

		internal void Walk(Action<GameObject> a)
		{
			a(this);
			foreach (Transform t in transform.kids.ToArray()) t.gameObject.Walk(a);
		}

		internal void Refresh() { Walk(g => { foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour b) b.Refresh(); }); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour b)
			{
				if (!prefab) EngineHost.mbs.Add(b);
				b.Refresh();
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return comps.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray(); }

		internal Component InChildren(Type type, bool inactive, List<Component> all)
		{
			if (!inactive && !activeInHierarchy) return null;
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c)) { if (all == null) return c; all.Add(c); }
			foreach (Transform t in transform.kids)
			{
				Component c = t.gameObject.InChildren(type, inactive, all);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<Component> l = new List<Component>();
			InChildren(typeof(T), includeInactive, l);
			return l.ConvertAll(c => (T)c).ToArray();
		}

		internal void Send(string method, bool hasArg, object arg, bool broadcast)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in comps.ToArray()) if (c is MonoBehaviour b && !b.dead) b.Call(method, hasArg, arg);
			if (broadcast) foreach (Transform t in transform.kids.ToArray()) t.gameObject.Send(method, hasArg, arg, true);
		}

		/// <summary>
		/// The options are ignored: a missing receiver stays silent even with RequireReceiver,
		/// where Unity logs an error.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, false, null, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, true, value, false); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Send(methodName, false, null, true); }

		internal void Kill(bool detach)
		{
			if (dead) return;
			if (detach && transform.p != null) transform.p.kids.Remove(transform);
			foreach (Transform t in transform.kids.ToArray()) t.gameObject.Kill(false);
			dead = true;
			foreach (Component c in comps.ToArray())
			{
				c.dead = true;
				if (c is MonoBehaviour b) b.Gone();
			}
			EngineHost.objs.Remove(this);
		}

		// Deep copy of a tree: components are copied field by field and references inside the tree are remapped.
		internal static GameObject Clone(GameObject src)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Object> made = new List<Object>();
			src.Walk(g =>
			{
				Object k = g.Copy();
				map[g] = k;
				made.Add(k);
				foreach (Component c in g.comps) { Object kc = c.Copy(); map[c] = kc; made.Add(kc); }
			});
			foreach (Object o in made)
				for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(o, Remap(f.GetValue(o), map));
			GameObject root = (GameObject)map[src];
			root.name = src.name + "(Clone)";
			root.transform.p = null;
			root.keep = false;
			foreach (Object o in made)
			{
				if (o is GameObject g) { g.prefab = false; EngineHost.objs.Add(g); }
				else if (o is MonoBehaviour b) { b.Reset(); EngineHost.mbs.Add(b); }
				else if (o is Renderer r) r.own = false;
			}
			root.Refresh();
			return root;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null || v is Delegate) return null;
			if (v is Object && map.TryGetValue(v, out object k)) return k;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Remap(e, map));
				return n;
			}
			return v;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
		public Animation animation { get { return go.GetComponent<Animation>(); } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		/// <summary>
		/// Inactive objects are searched too, while Unity's GetComponentInChildren(Type) skips them
		/// by default.
		/// </summary>
		public Component GetComponentInChildren(Type type) { return go.InChildren(type, true, null); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.Send(methodName, false, null, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.Send(methodName, true, value, false); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.Send(methodName, false, null, true); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.Send(methodName, true, parameter, true); }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour b) b.Refresh(); }
		}
	}

	public class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 position
		{
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return p == null ? lr : p.rotation * lr; }
			set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}
		internal Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Matrix4x4 localToWorldMatrix
		{
			get { Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls); return p == null ? m : p.localToWorldMatrix * m; }
		}

		public Transform parent
		{
			get { return p; }
			set
			{
				if (value == p) return;
				Vector3 pos = position, s = lossyScale;
				Quaternion r = rotation;
				if (p != null) p.kids.Remove(this);
				p = value;
				if (p != null) p.kids.Add(this);
				position = pos;
				rotation = r;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				go.Refresh();
			}
		}

		public Transform GetChild(int index) { return kids[index]; }
		/// <summary>
		/// Only direct children are matched by exact name, whereas Unity's Find also follows a
		/// slash-separated path.
		/// </summary>
		public Transform Find(string name) { return kids.Find(t => t.name == name); }

		internal Vector3 TransformPoint(Vector3 v)
		{
			Vector3 q = lr * Vector3.Scale(v, ls) + lp;
			return p == null ? q : p.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 v)
		{
			Vector3 q = Quaternion.Inverse(lr) * ((p == null ? v : p.InverseTransformPoint(v)) - lp);
			return new Vector3(q.x / ls.x, q.y / ls.y, q.z / ls.z);
		}

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }
		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
	}
}
