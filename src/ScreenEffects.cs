using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Screen-wide effects: overlays shown for a time (glitch, flash, static, melt, blur, obscure), the
/// camera's shake, jitter and flip, and the time stop. Timed in real seconds, so they also end
/// while the game is paused.
/// </summary>
public class ScreenEffects : MonoBehaviour
{
	public static ScreenEffects instance;

	private const float FLASH_TIME = 0.1f;
	private const float QUICK_FLASH_TIME = 0.05f;
	private const float TIME_STOP_TIME = 0.1f;
	private const float SHAKE_AMOUNT = 0.1f;
	private const float CAM_SHAKE_AMOUNT = 0.3f;
	private const float JITTER_AMOUNT = 0.02f;

	[SerializeField] private GameObject glitchOverlay;
	[SerializeField] private GameObject flashOverlay;
	[SerializeField] private GameObject meltOverlay;
	[SerializeField] private GameObject blurOverlay;
	[SerializeField] private GameObject obscureOverlay;
	[SerializeField] private GameObject staticOverlay;
	[SerializeField] private Transform cameraTransform;

	private readonly Dictionary<GameObject, float> overlayEnds = new Dictionary<GameObject, float>();
	private float shakeEnd;
	private float camShakeEnd;
	private float flipEnd;
	private bool shaking;
	private float jitterMagnitude;
	private float timeStopEnd;
	private float timeScaleBeforeStop = 1f;
	private Vector3 appliedOffset;
	private bool flipped;

	void Awake()
	{
		instance = this;
	}

	public void Glitch(float duration, bool withSound = false)
	{
		ShowOverlay(glitchOverlay, duration);
		if (withSound)
		{
			AudioController.Instance.PlaySound("glitch");
		}
	}

	public void Flash()
	{
		ShowOverlay(flashOverlay, FLASH_TIME);
	}

	public void QuickFlash()
	{
		ShowOverlay(flashOverlay, QUICK_FLASH_TIME);
	}

	/// <summary>
	/// Shows the static overlay for the given seconds.
	/// </summary>
	public void StaticFlash(float duration)
	{
		ShowOverlay(staticOverlay, duration);
	}

	public void ScreenMelt(float duration)
	{
		ShowOverlay(meltOverlay, duration);
	}

	public void BlurOut(float duration)
	{
		ShowOverlay(blurOverlay, duration);
	}

	public void StartScreenObscure()
	{
		if (obscureOverlay != null) obscureOverlay.SetActive(true);
	}

	public void EndScreenObscure()
	{
		if (obscureOverlay != null) obscureOverlay.SetActive(false);
	}

	public void ScreenShake(float duration)
	{
		shakeEnd = Mathf.Max(shakeEnd, Time.unscaledTime + duration);
	}

	/// <summary>
	/// Shakes until EndScreenShake.
	/// </summary>
	public void StartScreenShake()
	{
		shaking = true;
	}

	public void EndScreenShake()
	{
		shaking = false;
	}

	/// <summary>
	/// A harder shake of the camera for the given seconds.
	/// </summary>
	public void CamShake(float duration)
	{
		camShakeEnd = Mathf.Max(camShakeEnd, Time.unscaledTime + duration);
	}

	/// <summary>
	/// Turns the picture upside down for the given seconds.
	/// </summary>
	public void ScreenFlip(float duration)
	{
		flipEnd = Mathf.Max(flipEnd, Time.unscaledTime + duration);
	}

	/// <summary>
	/// A steady camera jitter, from 0 (none) to 10, until reset.
	/// </summary>
	public void SetJitterMagnitude(float magnitude)
	{
		jitterMagnitude = magnitude;
	}

	public void ResetJitterMagnitude()
	{
		jitterMagnitude = 0f;
	}

	/// <summary>
	/// Freezes the game for a moment, then gives back the time scale it had.
	/// </summary>
	public void TimeStop()
	{
		if (timeStopEnd == 0f)
		{
			timeScaleBeforeStop = Time.timeScale;
		}
		Time.timeScale = 0f;
		timeStopEnd = Time.unscaledTime + TIME_STOP_TIME;
	}

	private void ShowOverlay(GameObject overlay, float duration)
	{
		if (overlay == null) return;
		float end = Time.unscaledTime + duration;
		float current;
		if (!overlayEnds.TryGetValue(overlay, out current) || current < end)
		{
			overlayEnds[overlay] = end;
		}
		overlay.SetActive(true);
	}

	void LateUpdate()
	{
		float now = Time.unscaledTime;
		foreach (GameObject overlay in new List<GameObject>(overlayEnds.Keys))
		{
			if (now >= overlayEnds[overlay])
			{
				overlayEnds.Remove(overlay);
				if (overlay != null) overlay.SetActive(false);
			}
		}

		if (timeStopEnd > 0f && now >= timeStopEnd)
		{
			timeStopEnd = 0f;
			Time.timeScale = timeScaleBeforeStop;
		}

		if (cameraTransform == null) return;
		float amount = jitterMagnitude * JITTER_AMOUNT;
		if (shaking || now < shakeEnd) amount += SHAKE_AMOUNT;
		if (now < camShakeEnd) amount += CAM_SHAKE_AMOUNT;
		Vector3 offset = amount > 0f ? (Vector3)(Random.insideUnitCircle * amount) : Vector3.zero;
		cameraTransform.localPosition += offset - appliedOffset;
		appliedOffset = offset;

		bool flip = now < flipEnd;
		if (flip != flipped)
		{
			cameraTransform.Rotate(0f, 0f, 180f);
			flipped = flip;
		}
	}
}
