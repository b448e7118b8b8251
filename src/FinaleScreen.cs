using UnityEngine;
using DesignTools;

/// <summary>
/// The last chapter's finale screen. When the zombie Louey dies, the escape music fades and the
/// screen's closing dialogue plays.
/// </summary>
public class FinaleScreen : MonoBehaviour
{
	public static FinaleScreen instance;

	void Awake()
	{
		instance = this;
	}

	public void OnLoueyDestroyed()
	{
		AudioController.Instance.FadeOutLoop();
		StartCoroutine(GetComponent<DialogueSequencer>().DoSequence("LoueyDestroyed"));
	}
}
