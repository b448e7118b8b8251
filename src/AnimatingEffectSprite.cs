using UnityEngine;

/// <summary>
/// Steps its SpriteRenderer through its frames, frameTime seconds each, looping, while animating
/// and enabled; disabling it freezes the current frame.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class AnimatingEffectSprite : MonoBehaviour
{
	[SerializeField] private Sprite[] frames;
	[SerializeField] private float frameTime = 0.1f;
	[SerializeField] private bool animating = true;

	[HideInInspector]
	public int frameIndex;

	private int direction = 1;
	private float timer;

	void Update()
	{
		if (!animating || frames == null || frames.Length == 0) return;
		timer += Time.deltaTime;
		if (timer >= frameTime)
		{
			timer -= frameTime;
			ShowFrame(frameIndex + direction);
		}
	}

	public void StartAnimating()
	{
		direction = 1;
		animating = true;
	}

	/// <summary>
	/// Starts animating with the frames played backward.
	/// </summary>
	public void StartAnimatingWithDecrementedIndex()
	{
		direction = -1;
		animating = true;
	}

	/// <summary>
	/// Stops and rests on the first frame.
	/// </summary>
	public void StopAnimating()
	{
		animating = false;
		timer = 0f;
		if (frames != null && frames.Length > 0)
		{
			ShowFrame(0);
		}
	}

	/// <summary>
	/// Stops and shows no sprite.
	/// </summary>
	public void Clear()
	{
		animating = false;
		GetComponent<SpriteRenderer>().sprite = null;
	}

	private void ShowFrame(int index)
	{
		frameIndex = (index % frames.Length + frames.Length) % frames.Length;
		GetComponent<SpriteRenderer>().sprite = frames[frameIndex];
	}
}
