/*
 * Scrolls scenery horizontally at scrollSpeed. Once the object is halfway past the left edge, it
 * spawns one copy of itself beyond the right edge, so the scenery keeps repeating. The object
 * destroys itself once fully past the left edge.
 */
using UnityEngine;

public class ScrollingScenery : MonoBehaviour
{
    [SerializeField]
    float scrollSpeed = -1f;

    [SerializeField]
    float cloneSpacing;

    bool spawnedClone;

    public float screenWidth = 16f;

    [SerializeField]
    bool fixedStartPosition = true;

    Vector2 originalPosition;

    public bool destroyOnReset;

    [SerializeField]
    bool setCloneScale;

    void Awake()
    {
        if (fixedStartPosition)
        {
            // originalPosition is assigned only here, so with fixedStartPosition off, Reset moves
            // the object to (0, 0).
            transform.position = originalPosition = new Vector2(screenWidth, transform.position.y);
        }
    }

    public void Reset()
    {
        if (destroyOnReset)
        {
            Destroy(gameObject);
        }
        transform.position = originalPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (PauseMenu.paused)
        {
            return;
        }

        transform.position = new Vector2(transform.position.x + Time.deltaTime * scrollSpeed, transform.position.y);
        // With screenWidth 16, the copy spawns when x passes -8 and the original is destroyed past
        // -16.
        if (transform.position.x < -screenWidth / 2f && !spawnedClone)
        {
            GameObject clone = Instantiate(gameObject);
            // The copy's own Awake may first move it to screenWidth; this line then sets its spawn
            // point.
            clone.transform.position = new Vector2(screenWidth + cloneSpacing, transform.position.y);
            clone.transform.parent = transform.parent;
            // Keeps the name free of Unity's "(Clone)" suffix.
            clone.gameObject.name = gameObject.name;
            if (setCloneScale)
            {
                clone.transform.localScale = transform.localScale;
            }
            spawnedClone = true;
        }

        if (transform.position.x < -screenWidth)
        {
            Destroy(gameObject);
        }
    }
}
