using UnityEngine;
using System.Collections;

/// <summary>
/// A window of the fake desktop. Its unread count shows on its badge (none at 0); Shake jolts it
/// about for a moment to draw the eye.
/// </summary>
public class OSWindow : MonoBehaviour
{
	private const float SHAKE_TIME = 0.5f;
	private const float SHAKE_AMOUNT = 0.1f;

	[SerializeField]
	private TextMesh notificationBadge;
	[SerializeField]
	private int notifications;

	private bool shaking;

	public int numNotifications
	{
		get { return notifications; }
		set
		{
			notifications = value;
			if (notificationBadge != null) notificationBadge.text = value > 0 ? value.ToString() : string.Empty;
		}
	}

	public void Shake()
	{
		if (!shaking) StartCoroutine(DoShake());
	}

	private IEnumerator DoShake()
	{
		shaking = true;
		Vector3 start = transform.localPosition;
		for (float t = 0f; t < SHAKE_TIME; t += Time.deltaTime)
		{
			transform.localPosition = start + (Vector3)(Random.insideUnitCircle * SHAKE_AMOUNT);
			yield return null;
		}
		transform.localPosition = start;
		shaking = false;
	}
}
