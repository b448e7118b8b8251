using UnityEngine;

/// <summary>
/// A rectangular outline, boxDimensions wide and high, drawn by its four edge children: top,
/// bottom, left and right, each a one-unit line stretched along the box.
/// </summary>
public class OutlineBox : MonoBehaviour
{
	public Vector2 boxDimensions = new Vector2(1f, 1f);

	public void Resize(float width, float height)
	{
		boxDimensions = new Vector2(width, height);
		for (int i = 0; i < transform.childCount && i < 4; i++)
		{
			Transform edge = transform.GetChild(i);
			bool horizontal = i < 2;
			float side = i % 2 == 0 ? 1f : -1f;
			edge.localPosition = horizontal ? new Vector3(0f, side * height / 2f, 0f) : new Vector3(-side * width / 2f, 0f, 0f);
			edge.localScale = horizontal ? new Vector3(width, edge.localScale.y, 1f) : new Vector3(edge.localScale.x, height, 1f);
		}
	}
}
