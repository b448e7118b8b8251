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
			// The break follows entries 0, 4 and 8, so the first line holds one entry and later
			// lines hold four.
			if (i % 4 == 0)
			{
				textMesh.text += "\n";
			}
		}
		GetComponent<RedBlueEffect>().UpdateEffect();
	}
}
