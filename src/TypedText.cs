using UnityEngine;
using System.Collections;

/// <summary>
/// Types a message into its TextMesh letter by letter, speed seconds apart, with the voice sound
/// on each letter. typing is set until the last letter is out.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TypedText : MonoBehaviour
{
	public float speed = 0.05f;

	[HideInInspector]
	public bool typing;

	private Coroutine typingRoutine;

	public void TypeMessage(string message, string voice)
	{
		StopTyping();
		typingRoutine = StartCoroutine(Type(message, voice));
	}

	private IEnumerator Type(string message, string voice)
	{
		typing = true;
		SetText(string.Empty);
		for (int i = 0; i < message.Length; i++)
		{
			SetText(message.Substring(0, i + 1));
			if (!string.IsNullOrEmpty(voice) && message[i] != ' ')
			{
				AudioController.Instance.PlaySound(voice);
			}
			yield return new WaitForSeconds(speed);
		}
		typing = false;
		typingRoutine = null;
	}

	public void Clear()
	{
		StopTyping();
		SetText(string.Empty);
	}

	void OnDisable()
	{
		typing = false;
	}

	private void StopTyping()
	{
		if (typingRoutine != null)
		{
			StopCoroutine(typingRoutine);
			typingRoutine = null;
		}
		typing = false;
	}

	private void SetText(string text)
	{
		GetComponent<TextMesh>().text = text;
		RedBlueEffect effect = GetComponent<RedBlueEffect>();
		if (effect != null) effect.UpdateEffect();
	}
}
