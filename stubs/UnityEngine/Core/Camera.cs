// Stand-in for Unity's UnityEngine.Camera: an orthographic camera covering the whole 640x960 screen.
// World (camera position) maps to the screen centre; orthographicSize world units span half the screen
// height (480 by default, so 1 world unit = 1 pixel); screen (0,0) is bottom-left; rotation is ignored.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[field: SerializeField]
		public float orthographicSize { get; set; } = 480f;
		[field: SerializeField]
		public float nearClipPlane { get; set; } = 0.3f;

		/// <summary>The first enabled camera on an active object (a "MainCamera"-tagged one first).</summary>
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				foreach (Camera c in all)
				{
					if (c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				return all.Length > 0 ? all[0] : null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> found = new List<Camera>();
				foreach (Object o in EngineHost.FindObjects(typeof(Camera), false, true))
				{
					if (((Camera)o).enabled)
					{
						found.Add((Camera)o);
					}
				}
				return found.ToArray();
			}
		}

		// Screen pixels per world unit.
		float PixelsPerUnit
		{
			get { return orthographicSize == 0f ? 1f : Screen.height * 0.5f / orthographicSize; }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3(Screen.width * 0.5f + (position.x - c.x) * k, Screen.height * 0.5f + (position.y - c.y) * k, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3(c.x + (position.x - Screen.width * 0.5f) / k, c.y + (position.y - Screen.height * 0.5f) / k, c.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			return ScreenToViewportPoint(WorldToScreenPoint(position));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		/// <summary>
		/// A ray from the near plane at that screen point, straight into the screen (+z).
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(p, Vector3.forward);
		}
	}
}
