/*
 * Sets the orthographic size of the ScreenCamera and BackCamera objects to one value when this
 * component is enabled and another when it is disabled.
 */
using UnityEngine;

public class SetCameraSizeOnEnable : MonoBehaviour
{
    [SerializeField]
    private float enableSize;
    [SerializeField]
    private float disableSize;
    /// <summary>
    /// This is set in OnApplicationQuit, so an OnDisable that runs during shutdown skips the camera
    /// lookups.
    /// </summary>
    private bool applicationQuitting;
    
    void OnEnable()
    {
        SetCamSizes(enableSize);
    }

    void OnDisable()
    {
        SetCamSizes(disableSize);
    }

    void SetCamSizes(float size)
    {
        if (!applicationQuitting)
        {
            GameObject screenCam = GameObject.Find("ScreenCamera");
            GameObject backCam = GameObject.Find("BackCamera");
    
            // A camera that is missing or inactive in the hierarchy keeps its current size.
            if (screenCam != null && screenCam.activeInHierarchy)
                screenCam.GetComponent<Camera>().orthographicSize = size;

            if (backCam != null && backCam.activeInHierarchy)
                backCam.GetComponent<Camera>().orthographicSize = size;
        }
    }

    void OnApplicationQuit()
    {
        applicationQuitting = true;
    }
}
