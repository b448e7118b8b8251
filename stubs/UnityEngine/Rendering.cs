// Stand-in for the Unity engine: what draws. Plain state holders; nothing is drawn.
namespace UnityEngine
{
	/// <summary>Blank placeholder art.</summary>
	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		public bool isVisible
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		/// <summary>
		/// The drawn area, estimated: a sprite is one unit square; a text is one line with each
		/// character half a unit wide at characterSize 1.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one;
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
				{
					int longest = 0;
					foreach (string line in (text.text ?? "").Split('\n')) longest = Mathf.Max(longest, line.Length);
					size = new Vector3(longest * 0.5f * text.characterSize, text.characterSize, 0f);
				}
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
	}

	/// <summary>A light: keeps its colour; nothing is lit.</summary>
	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	/// <summary>An orthographic camera: screen pixels map onto the world around its position.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		private float UnitsPerPixel
		{
			get { return 2f * orthographicSize / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}
}
