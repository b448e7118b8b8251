using UnityEngine;

/// <summary>
/// Eases its object's scale toward the scale asked for by ScaleTo, and sends OnScaleReached to
/// the object once it gets there.
/// </summary>
public class LerpScale : MonoBehaviour
{
	[SerializeField] private float speed = 5f;

	private Vector2 intendedScale;
	private bool scaling;

	public void ScaleTo(Vector2 scale)
	{
		intendedScale = scale;
		scaling = true;
	}

	void Update()
	{
		if (!scaling)
			return;

		Vector2 scale = Vector2.Lerp(transform.localScale, intendedScale, Mathf.Clamp01(speed * Time.deltaTime));
		if (Vector2.Distance(scale, intendedScale) < 0.01f)
		{
			scale = intendedScale;
			scaling = false;
		}
		transform.localScale = new Vector3(scale.x, scale.y, transform.localScale.z);
		if (!scaling)
		{
			SendMessage("OnScaleReached", SendMessageOptions.DontRequireReceiver);
		}
	}
}
