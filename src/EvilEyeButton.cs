/*
 * Detaches the object from its parent when it is pressed, and records this in a static flag shared
 * by all instances.
 */
using UnityEngine;

public class EvilEyeButton : MonoBehaviour 
{
    private void OnButtonPress()
    {
        transform.parent = null;
        attached = true;
    }

    public static bool attached = false;
}
