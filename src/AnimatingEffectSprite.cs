using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Steps its SpriteRenderer through its frames, frameLength seconds apart, looping. Runs in Update,
/// so disabling the component freezes it on the frame shown.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class AnimatingEffectSprite : MonoBehaviour
{
	[SerializeField] private List<Sprite> frames = new List<Sprite>();
	[SerializeField] private float frameLength = 0.1f;
	[SerializeField] private bool animateOnStart = true;

	[HideInInspector]
	public int frameIndex;

	private bool animating;
	private int step = 1;
	private float frameTimer;

	void Start()
	{
		if (animateOnStart) StartAnimating();
	}

	void Update()
	{
		if (!animating || frames.Count == 0) return;

		frameTimer += Time.deltaTime;
		if (frameTimer >= frameLength)
		{
			frameTimer = 0f;
			frameIndex = (frameIndex + step + frames.Count) % frames.Count;
			GetComponent<SpriteRenderer>().sprite = frames[frameIndex];
		}
	}

	/// <summary>
	/// Steps forward from the frame shown.
	/// </summary>
	public void StartAnimating()
	{
		step = 1;
		animating = true;
	}

	/// <summary>
	/// Steps backward from the frame shown, the index decremented each step.
	/// </summary>
	public void StartAnimatingWithDecrementedIndex()
	{
		step = -1;
		animating = true;
	}

	public void StopAnimating()
	{
		animating = false;
	}

	/// <summary>
	/// Stops and blanks the sprite, back on frame 0.
	/// </summary>
	public void Clear()
	{
		animating = false;
		frameIndex = 0;
		frameTimer = 0f;
		GetComponent<SpriteRenderer>().sprite = null;
	}
}
