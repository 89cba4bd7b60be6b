// Stand-in for Unity's UnityEngine.Collider, BoxCollider, RaycastHit and Physics.Raycast. The only
// physics here is picking: a ray is tested against the enabled BoxColliders of active scene objects,
// each an axis-aligned box at its object's world position (plus center) sized size x lossyScale
// (rotation is ignored), and the nearest one along the ray wins (for the orthographic camera: the box
// under the ray's x,y with the nearest z).
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] private bool colliderEnabled = true;

		public bool enabled
		{
			get { return colliderEnabled; }
			set { colliderEnabled = value; }
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 boxCenter = Vector3.zero;
		[SerializeField] private Vector3 boxSize = Vector3.one;

		/// <summary>The box's centre in the object's local space.</summary>
		public Vector3 center
		{
			get { return boxCenter; }
			set { boxCenter = value; }
		}

		/// <summary>The box's size in the object's local space.</summary>
		public Vector3 size
		{
			get { return boxSize; }
			set { boxSize = value; }
		}
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;

		public Collider collider
		{
			get { return hitCollider; }
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float nearest = float.PositiveInfinity;
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				if (go == null || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (BoxCollider box in go.GetComponents<BoxCollider>())
				{
					if (box == null || !box.enabled)
					{
						continue;
					}
					float distance;
					if (Hit(ray, box, out distance) && distance < nearest)
					{
						nearest = distance;
						hitInfo.hitCollider = box;
					}
				}
			}
			return hitInfo.hitCollider != null;
		}

		// Slab test of the ray's whole line against the collider's world-space box; distance is where the
		// line enters it. Boxes behind the ray's origin count too (the camera's depth does not matter here),
		// and the smallest distance is the box nearest the viewer.
		private static bool Hit(Ray ray, BoxCollider box, out float distance)
		{
			Transform t = box.transform;
			Vector3 scale = t.lossyScale;
			Vector3 position = t.position;
			float[] centre =
			{
				position.x + box.center.x * scale.x,
				position.y + box.center.y * scale.y,
				position.z + box.center.z * scale.z,
			};
			float[] half =
			{
				System.Math.Abs(box.size.x * scale.x) * 0.5f,
				System.Math.Abs(box.size.y * scale.y) * 0.5f,
				System.Math.Abs(box.size.z * scale.z) * 0.5f,
			};
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			distance = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				float low = centre[axis] - half[axis];
				float high = centre[axis] + half[axis];
				if (direction[axis] == 0f)
				{
					if (origin[axis] < low || origin[axis] > high)
					{
						return false;
					}
					continue;
				}
				float a = (low - origin[axis]) / direction[axis];
				float b = (high - origin[axis]) / direction[axis];
				enter = System.Math.Max(enter, System.Math.Min(a, b));
				exit = System.Math.Min(exit, System.Math.Max(a, b));
				if (enter > exit)
				{
					return false;
				}
			}
			distance = enter;
			return true;
		}
	}
}
