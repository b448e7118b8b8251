using UnityEngine;

public class TriText : MonoBehaviour {
    // Dup text across other text meshes.
    public void ChangeText (string text) {
        GetComponent<TextMesh>().text = text;
        // This also returns the object's own mesh. Inactive children are skipped.
        foreach (TextMesh tM in GetComponentsInChildren<TextMesh>())
        {
            tM.text = text;
        }
    }
}
