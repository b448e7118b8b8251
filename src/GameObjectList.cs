using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A column of entries copied from one prefab under this object, each entryOffset below the last.
/// </summary>
public class GameObjectList : MonoBehaviour
{
	[SerializeField]
	private GameObject entryPrefab;
	[SerializeField]
	private int numEntries;
	[SerializeField]
	private Vector2 entryOffset = new Vector2(0f, -0.5f);

	private readonly List<GameObject> entries = new List<GameObject>();

	public void SpawnListObjects()
	{
		for (int i = 0; i < numEntries; i++)
		{
			GameObject entry = Instantiate(entryPrefab, transform);
			entry.transform.localPosition = entryOffset * i;
			entries.Add(entry);
		}
	}

	/// <summary>
	/// The given component of each entry, from the top down.
	/// </summary>
	public List<T> GetEntryComponents<T>()
	{
		List<T> found = new List<T>();
		foreach (GameObject entry in entries)
		{
			found.Add(entry.GetComponent<T>());
		}
		return found;
	}
}
