// Stand-in for the Unity engine: orthographic cameras, rays, box and sphere colliders and Physics.Raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } set { o = value; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
		public Vector3 GetPoint(float distance) { return o + d * distance; }
		public override string ToString() { return "Origin: " + o + ", Dir: " + d; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	/// <summary>Always orthographic; looks along its transform's forward axis onto a 1024 x 768 screen.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public bool orthographic { get { return true; } set { } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		/// <summary>Screen x, y in pixels and z the distance in front of the camera, to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Transform t = transform;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return t.position
				+ t.right * ((p.x / pixelWidth * 2f - 1f) * halfW)
				+ t.up * ((p.y / pixelHeight * 2f - 1f) * halfH)
				+ t.forward * p.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3(
				(Vector3.Dot(d, t.right) / halfW + 1f) * 0.5f * pixelWidth,
				(Vector3.Dot(d, t.up) / halfH + 1f) * 0.5f * pixelHeight,
				Vector3.Dot(d, t.forward));
		}

		/// <summary>A ray from the near plane (0.3 in front) at that screen point, along the camera's forward axis.</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0.3f)), transform.forward);
		}

		/// <summary>The first active enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		/// <summary>Every active enabled camera of the scene.</summary>
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> found = new List<Camera>();
				foreach (Behaviour b in Engine.Behaviours)
					if (b is Camera && !b.destroyed && b.enabled && b.go.activeSelf && b.go.InScene)
						found.Add((Camera)b);
				return found.ToArray();
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>Distance along the ray to where it enters this collider, or -1.</summary>
		internal virtual float Hit(Ray ray) { return -1f; }
	}

	/// <summary>A box of size, centered on its object, turned and scaled with it.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		internal override float Hit(Ray ray)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			if (s.x == 0 || s.y == 0 || s.z == 0)
				return -1f;
			Quaternion inv = Quaternion.Inverse(t.rotation);
			Vector3 o = inv * (ray.origin - t.position), d = inv * ray.direction;
			o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z) - center;
			d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float half = Math.Abs(size[i]) * 0.5f;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -half || o[i] > half)
						return -1f;
					continue;
				}
				float a = (-half - o[i]) / d[i], b = (half - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near <= far && near >= 0 ? near : -1f;
		}
	}

	/// <summary>A sphere of radius (times the largest scale) around its object.</summary>
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;

		internal override float Hit(Ray ray)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 l = t.TransformPoint(center) - ray.origin;
			float along = Vector3.Dot(l, ray.direction);
			float d2 = l.sqrMagnitude - along * along;
			if (r <= 0 || d2 > r * r)
				return -1f;
			float tHit = along - (float)Math.Sqrt(r * r - d2);
			return tHit >= 0 ? tHit : -1f;
		}
	}

	public static class Physics
	{
		/// <summary>The nearest active collider of the scene that the ray enters within distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float best = 0f;
			bool found = false;
			foreach (GameObject go in Engine.SceneObjects)
			{
				if (!go.activeSelf)
					continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if ((object)col == null || col.destroyed || !col.enabled)
						continue;
					float d = col.Hit(ray);
					if (d >= 0 && d <= distance && (!found || d < best))
					{
						best = d;
						found = true;
						hitInfo = new RaycastHit { collider = col, point = ray.GetPoint(d), distance = d };
					}
				}
			}
			return found;
		}
	}
}
