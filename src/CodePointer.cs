using UnityEngine;

public class CodePointer {
    public Transform pointerObject; //Transform of the pointer object
    public bool isDuplicate; //Is this one of the duplicate pointers?
    public int prevLineIndex; //What line index was the pointer at last update?
    public int prevThreadIndex; //What thread index was the pointer at last update?
    public int lineIndex; //What line index is the pointer currently at?
    public int threadIndex; //What thread index is the pointer currently at?
    public bool ignoreNextTeleport; //This is specifically designed for if your pointer is on both a teleport block and the line behind it, so that it doesn't teleport you again as you retpeate the line.
    public Color originalPointerColor; //The color of a pointer.
    public bool destroyAfterUpdate; //Whether or not to destroy this pointer after updating.
    public bool lerpToTarget; //Whether or not to lerp. Just checks for Lerp Position scripts.

    //Position property that finds whether or not to lerp the position or just set it directly, and
    //automatically sets/gets based on the type.
    public Vector2 Position {
        get {
            // Reading through LerpPosition returns where the pointer is heading, not where it is
            // drawn mid-lerp, so logic sees the target position.
            return lerpToTarget ? pointerObject.GetComponent<LerpPosition>().intendedPos : (Vector2)pointerObject.position;
        }
        set {
            // Pointers marked for removal keep their last position, so the fade-out isn't moved by
            // later updates.
            if (!destroyAfterUpdate) {
                if (lerpToTarget) {
                    pointerObject.GetComponent<LerpPosition>().intendedPos = value;
                }
                else {
                    pointerObject.transform.position = value;
                }
            }
        }
    }

    public CodePointer(Transform pointerObject, bool isDuplicate, bool lerpToTarget) {
        this.pointerObject = pointerObject;
        this.isDuplicate = isDuplicate;
        // Captured once at construction; a later tint doesn't change this value.
        originalPointerColor = pointerObject.GetComponent<SpriteRenderer>().color;

        //Setup lerping data
        this.lerpToTarget = lerpToTarget;
        // LerpPosition is optional; when present it is switched on only if lerping is wanted.
        if (pointerObject.GetComponent<LerpPosition>()) {
            pointerObject.GetComponent<LerpPosition>().enabled = lerpToTarget;
        }
    }
}
