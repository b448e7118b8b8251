using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// A column of random ones and zeroes in its TextMesh, width characters wide and height lines
/// high. With auto set it rerolls itself every interval seconds; otherwise only RandomizeText does.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class BinaryColumn : MonoBehaviour
{
	public bool auto = true;

	[SerializeField] private int width = 1;
	[SerializeField] private int height = 20;
	[SerializeField] private float interval = 0.1f;

	private float timer;

	void Start()
	{
		RandomizeText();
	}

	void Update()
	{
		if (!auto) return;
		timer += Time.deltaTime;
		if (timer >= interval)
		{
			timer = 0f;
			RandomizeText();
		}
	}

	public void RandomizeText()
	{
		StringBuilder text = new StringBuilder();
		for (int y = 0; y < height; y++)
		{
			if (y > 0) text.Append('\n');
			for (int x = 0; x < width; x++)
			{
				text.Append(Random.Range(0, 2) == 0 ? '0' : '1');
			}
		}
		GetComponent<TextMesh>().text = text.ToString();
	}

	public void SetColor(Color color)
	{
		GetComponent<TextMesh>().color = color;
	}

	/// <summary>
	/// Grows the column to the given size, speed characters a second along each side.
	/// </summary>
	public void ExpandToSize(int newWidth, int newHeight, float speed)
	{
		StopAllCoroutines();
		StartCoroutine(Expand(newWidth, newHeight, speed));
	}

	private IEnumerator Expand(int newWidth, int newHeight, float speed)
	{
		float w = width;
		float h = height;
		while (width < newWidth || height < newHeight)
		{
			w = Mathf.Min(w + speed * Time.deltaTime, newWidth);
			h = Mathf.Min(h + speed * Time.deltaTime, newHeight);
			width = Mathf.Max(width, (int)w);
			height = Mathf.Max(height, (int)h);
			RandomizeText();
			yield return null;
		}
	}
}
