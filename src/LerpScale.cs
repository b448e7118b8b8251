using UnityEngine;

/// <summary>
/// Eases its object's scale toward the one given to ScaleTo, a share of the way each frame, and
/// sends OnScaleReached to the object once it gets there.
/// </summary>
public class LerpScale : MonoBehaviour
{
	[SerializeField]
	private float speed = 5f;

	private bool scaling;
	private Vector2 targetScale;

	public void ScaleTo(Vector2 scale)
	{
		targetScale = scale;
		scaling = true;
	}

	void Update()
	{
		if (!scaling) return;
		Vector2 scale = Vector2.Lerp(transform.localScale, targetScale, Mathf.Clamp01(speed * Time.deltaTime));
		if (Vector2.Distance(scale, targetScale) < 0.01f)
		{
			scale = targetScale;
			scaling = false;
		}
		transform.localScale = new Vector3(scale.x, scale.y, transform.localScale.z);
		if (!scaling)
		{
			SendMessage("OnScaleReached", SendMessageOptions.DontRequireReceiver);
		}
	}
}
