using UnityEngine;

/// <summary>
/// The on-screen keyboard the daemon types on; its key objects are named by their letters.
/// </summary>
public class VirtualKeyboard : MonoBehaviour
{
	/// <summary>
	/// The key object named by the letter, or null when the keyboard has no such key.
	/// </summary>
	public GameObject GetKeyWithName(string letter)
	{
		foreach (Transform key in GetComponentsInChildren<Transform>(true))
		{
			if (key != transform && key.name == letter)
			{
				return key.gameObject;
			}
		}
		return null;
	}
}
