// Stand-in for the Unity engine: colliders and bodies. No physics is simulated: the host
// delivers trigger messages.
namespace UnityEngine
{
	public class Collider : Behaviour
	{
		public bool isTrigger;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, Abs(transform.lossyScale))); }
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>Whether the point lies in the collider's box (rotation is not taken into account).</summary>
		public bool OverlapPoint(Vector2 point)
		{
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 center = transform.TransformPoint(offset);
				Vector3 s = Vector3.Scale(size, BoxCollider.Abs(transform.lossyScale));
				return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(s.x, s.y, 0f));
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
	}
}
