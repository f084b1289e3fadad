// Part of the stand-in for the Unity engine: cameras as data with real projection math (nothing is drawn).
namespace UnityEngine
{
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
	public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }

	/// <summary>The camera looks along its transform's forward (+z); its viewport is <c>rect</c> of the
	/// screen (Screen.width x Screen.height). Scale of the camera's transform is ignored.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public TransparencySortMode transparencySortMode = TransparencySortMode.Default;
		float _aspect = -1f;

		/// <summary>The first enabled, active camera tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (var o in FindObjectsOfType(typeof(Camera)))
				{
					var c = (Camera)o;
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		/// <summary>Width over height of the pixel rect unless set.</summary>
		public float aspect
		{
			get
			{
				if (_aspect > 0f) return _aspect;
				var r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { _aspect = value; }
		}

		/// <summary>The player setting here is Forward.</summary>
		public RenderingPath actualRenderingPath
		{
			get { return renderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : renderingPath; }
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public int pixelWidth { get { return (int)Mathf.Round(rect.width * Screen.width); } }
		public int pixelHeight { get { return (int)Mathf.Round(rect.height * Screen.height); } }

		/// <summary>Nothing to draw.</summary>
		public void Render() { }

		// Half the view's width and height: at unit distance for a perspective camera, absolute for an orthographic one.
		void HalfExtents(out float hx, out float hy)
		{
			hy = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			hx = hy * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hx, hy;
			HalfExtents(out hx, out hy);
			float d = orthographic ? 1f : local.z;
			return new Vector3(0.5f + 0.5f * local.x / (d * hx), 0.5f + 0.5f * local.y / (d * hy), local.z);
		}

		/// <summary>z is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hx, hy;
			HalfExtents(out hx, out hy);
			float d = orthographic ? 1f : position.z;
			var local = new Vector3((position.x - 0.5f) * 2f * hx * d, (position.y - 0.5f) * 2f * hy * d, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			var r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			var r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		/// <summary>Starts on the near plane; points away from the camera (along forward when orthographic).</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			var direction = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, direction.normalized);
		}
	}
}
