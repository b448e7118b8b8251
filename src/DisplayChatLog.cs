/*
 * Each time it is enabled, rebuilds the attached text from every stored player input, joined by "
 * | " with line breaks, then refreshes its RedBlueEffect.
 */
using UnityEngine;

public class DisplayChatLog : MonoBehaviour
{
	private void OnEnable()
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		textMesh.text = string.Empty;
		for (int i = 0; i < GameData.PlayerInput.Count; i++)
		{
			textMesh.text = textMesh.text + GameData.PlayerInput[i] + " | ";
			// The break follows every fourth entry.
			if (i % 4 == 3)
			{
				textMesh.text += "\n";
			}
		}
		GetComponent<RedBlueEffect>().UpdateEffect();
	}
}
