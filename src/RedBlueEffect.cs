using UnityEngine;

/// <summary>
/// The red and blue fringe: two tinted copies of the object's text or sprite, e1 and e2, set off
/// to either side, or drawn a little larger and smaller with scaleEffect. UpdateEffect copies the
/// current text or sprite into them.
/// </summary>
public class RedBlueEffect : MonoBehaviour
{
	private const float OFFSET = 0.03f;
	private const float SCALE_OFFSET = 0.1f;

	[HideInInspector] public GameObject e1;
	[HideInInspector] public GameObject e2;

	public bool scaleEffect;

	void Awake()
	{
		e1 = GetOrCreateCopy("e1", new Color(1f, 0f, 0f, 0.5f), -OFFSET);
		e2 = GetOrCreateCopy("e2", new Color(0f, 0f, 1f, 0.5f), OFFSET);
		UpdateEffect();
	}

	void Start()
	{
		if (scaleEffect)
		{
			e1.transform.localPosition = new Vector3(0f, 0f, 0.01f);
			e2.transform.localPosition = new Vector3(0f, 0f, 0.01f);
			e1.transform.localScale = Vector3.one * (1f + SCALE_OFFSET);
			e2.transform.localScale = Vector3.one * (1f - SCALE_OFFSET);
		}
	}

	private GameObject GetOrCreateCopy(string copyName, Color tint, float offset)
	{
		Transform existing = transform.Find(copyName);
		if (existing != null) return existing.gameObject;

		GameObject copy = new GameObject(copyName);
		copy.transform.SetParent(transform, false);
		copy.transform.localPosition = new Vector3(offset, 0f, 0.01f);
		if (GetComponent<TextMesh>() != null)
		{
			copy.AddComponent<TextMesh>().color = tint;
		}
		else if (GetComponent<SpriteRenderer>() != null)
		{
			copy.AddComponent<SpriteRenderer>().color = tint;
		}
		return copy;
	}

	public void UpdateEffect()
	{
		TextMesh text = GetComponent<TextMesh>();
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		foreach (GameObject copy in new[] { e1, e2 })
		{
			if (text != null && copy.GetComponent<TextMesh>() != null)
			{
				copy.GetComponent<TextMesh>().text = text.text;
			}
			if (sprite != null && copy.GetComponent<SpriteRenderer>() != null)
			{
				copy.GetComponent<SpriteRenderer>().sprite = sprite.sprite;
			}
		}
	}

	public void Show()
	{
		e1.SetActive(true);
		e2.SetActive(true);
	}

	public void Hide()
	{
		e1.SetActive(false);
		e2.SetActive(false);
	}
}
