// Stand-in for the Unity engine API: Camera projection, colliders and ray casts, small behaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fov = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		float aspect { get { return (float)Screen.width / Screen.height; } }

		static List<Camera> Active()
		{
			List<Camera> l = new List<Camera>();
			foreach (GameObject g in EngineHost.objs.ToArray())
				if (g.activeInHierarchy) foreach (Component c in g.comps) if (c is Camera k && k.enabled) l.Add(k);
			return l;
		}
		/// <summary>
		/// Picks the camera named "Main Camera", or else the first active enabled one; Unity's
		/// Camera.main looks for the MainCamera tag instead and gives null when no camera has that
		/// tag.
		/// </summary>
		public static Camera main { get { List<Camera> l = Active(); return l.Find(c => c.name == "Main Camera") ?? (l.Count > 0 ? l[0] : null); } }
		public static Camera[] allCameras { get { return Active().ToArray(); } }

		// Half extents of the view at distance d (orthographic: independent of d).
		Vector2 Half(float d)
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fov * Math.PI / 360) * d;
			return new Vector2(h * aspect, h);
		}

		Vector3 At(float sx, float sy, float d)
		{
			Quaternion q = transform.rotation;
			Vector2 h = Half(d);
			float vx = sx / Screen.width * 2 - 1, vy = sy / Screen.height * 2 - 1;
			return transform.position + q * new Vector3(vx * h.x, vy * h.y, d);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return At(position.x, position.y, position.z); }
		public Vector3 ViewportToWorldPoint(Vector3 position) { return At(position.x * Screen.width, position.y * Screen.height, position.z); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 h = Half(l.z);
			return new Vector3((l.x / h.x + 1) / 2 * Screen.width, (l.y / h.y + 1) / 2 * Screen.height, l.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 o = At(position.x, position.y, nearClipPlane);
			return new Ray(o, orthographic ? transform.rotation * Vector3.forward : o - transform.position);
		}

		/// <summary>
		/// Renders nothing in this stub, unlike Unity, which renders the camera's view when this is
		/// called.
		/// </summary>
		public void Render() { }
	}

	public class Collider : Component
	{
		internal virtual bool Hit(Ray ray, out float t) { t = 0; return false; }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!go.activeInHierarchy || !Hit(ray, out float t) || t > distance) return false;
			hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, distance = t, collider = this };
			return true;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		// Ray against the axis-aligned world box (rotation ignored).
		internal override bool Hit(Ray ray, out float t)
		{
			Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, center), e = Vector3.Scale(s, size) / 2;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - Math.Abs(e.x), c.y - Math.Abs(e.y), c.z - Math.Abs(e.z) }, hi = { c.x + Math.Abs(e.x), c.y + Math.Abs(e.y), c.z + Math.Abs(e.z) };
			float near = 0, far = float.MaxValue;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
				if (near > far) return false;
			}
			// A ray that starts inside the box hits at distance 0 here; Unity's raycasts do not
			// report colliders that contain the ray origin.
			t = near;
			return true;
		}
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> l = new List<RaycastHit>();
			foreach (GameObject g in EngineHost.objs.ToArray())
				if ((layerMask & 1 << g.layer) != 0)
					foreach (Component c in g.comps) if (c is Collider k && k.Raycast(ray, out RaycastHit h, distance)) l.Add(h);
			return l.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (RaycastHit h in RaycastAll(ray, distance, layerMask))
				if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
			return any;
		}
	}

	public sealed class Light : Behaviour { public float intensity = 1; }
	public sealed class GUITexture : Behaviour { }

	public sealed class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { if (enabled) isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
