using UnityEngine;

/// <summary>
/// Keeps an unwoken copy of its object, taken when it starts or when CreateClone is called, beside
/// it in the scene. Reinstantiate puts that copy in the object's place and removes the object.
/// </summary>
public class ReinstantiableObject : MonoBehaviour
{
	private GameObject clone;

	void Start()
	{
		if (clone == null)
		{
			CreateClone();
		}
	}

	/// <summary>
	/// Replaces the kept copy with one of the object as it is now.
	/// </summary>
	public void CreateClone()
	{
		if (clone != null)
		{
			Destroy(clone);
		}
		clone = CopyOf(gameObject);
	}

	/// <summary>
	/// Wakes the kept copy where the object was and destroys the object. The copy keeps a copy of
	/// itself first, so every later reset starts from the same state.
	/// </summary>
	public void Reinstantiate()
	{
		GameObject fresh = clone;
		clone = null;
		fresh.GetComponent<ReinstantiableObject>().clone = CopyOf(fresh);
		fresh.SetActive(true);
		Destroy(gameObject);
	}

	/// <summary>
	/// An inactive copy under the same parent and with the same name. It is made under an inactive
	/// holder, so none of its scripts wake.
	/// </summary>
	private static GameObject CopyOf(GameObject original)
	{
		GameObject holder = new GameObject("ReinstantiableHolder");
		holder.SetActive(false);
		GameObject copy = Instantiate(original, holder.transform);
		copy.name = original.name;
		copy.SetActive(false);
		copy.transform.SetParent(original.transform.parent, false);
		Destroy(holder);
		return copy;
	}
}
