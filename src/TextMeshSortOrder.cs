using UnityEngine;

/// <summary>
/// Holds data only; nothing in this class applies the order.
/// </summary>
[RequireComponent(typeof (TextMesh))]
public class TextMeshSortOrder : MonoBehaviour {
    // instructs a text mesh to sort independently from its parent.
    public int sortingOrder;
}
