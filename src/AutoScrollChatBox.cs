using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A chat box that writes its own lines, one every lineTime seconds, and tells its receiver
/// OnAutoScrollIteration(index) after each line and OnAutoScrollComplete after the last. With
/// scrollOnEnable it starts by itself whenever it is shown.
/// </summary>
public class AutoScrollChatBox : ChatBox
{
	[SerializeField]
	private List<string> lines = new List<string>();
	[SerializeField]
	private float lineTime = 0.25f;
	[SerializeField]
	private GameObject receiver;
	[SerializeField]
	private bool scrollOnEnable;

	void OnEnable()
	{
		if (scrollOnEnable) StartScroll();
	}

	public void StartScroll()
	{
		StartCoroutine(Scroll());
	}

	private IEnumerator Scroll()
	{
		Clear();
		for (int i = 0; i < lines.Count; i++)
		{
			AddMessage(lines[i]);
			receiver.SendMessage("OnAutoScrollIteration", i, SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(lineTime);
		}
		receiver.SendMessage("OnAutoScrollComplete", SendMessageOptions.DontRequireReceiver);
	}
}
