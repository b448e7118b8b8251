/*
 * Shows a named integer as "name = value" text, and each UpdateText call redraws it, plays a short
 * lift-and-white-flash, and refits a child outline box to the new text width.
 */
using UnityEngine;
using System.Collections;

public class CodeVariable : MonoBehaviour
{
    const float JUMP_AMOUNT = 0.1f;
    const float BASE_VAR_WIDTH = 2.05f;

    public string varName;
    public int value;

    Color textColor;

    void Awake()
    {
        // Read once in Awake, so every flash returns to the prefab's text colour.
        textColor = GetComponent<TextMesh>().color;
    }

    public void UpdateText()
    {
        if(!gameObject.activeInHierarchy) return; //don't update code variables that are switched off, they'll called again when this is re-enabled

        GetComponent<TextMesh>().text = varName + " = " + value;
        // Any value above 9000 replaces the whole line, name included, with a fixed message.
        if (value > 9000) GetComponent<TextMesh>().text = "IT'S OVER NINE-THOUSAAAND?!";
        GetComponent<RedBlueEffect>().UpdateEffect();
        StartCoroutine(DoUpdateAnimation());

        OutlineBox box = GetComponentInChildren<OutlineBox>();
        if(box)
        {
            // Extents are half-widths, so the box becomes 1.25 times the text's full width, and
            // its centre sits one half-width right of this object.
            box.Resize(GetComponent<Renderer>().bounds.extents.x * 2.5f, box.boxDimensions.y);
            box.transform.position = (Vector2)this.transform.position + new Vector2(GetComponent<Renderer>().bounds.extents.x, 0f);
        }
    }

    IEnumerator DoUpdateAnimation()
    {
        // Each run rises by JUMP_AMOUNT and drops by the same amount 0.3 s later, so overlapping
        // runs still end at the starting height.
        transform.position += new Vector3(0f, JUMP_AMOUNT, 0f);
        // The text's own colour is restored, even when another update started mid-flash.
        SetColors(Color.white);
        yield return new WaitForSeconds(0.3f);
        transform.position += new Vector3(0f, -JUMP_AMOUNT, 0f);
        SetColors(textColor);
    }

    void SetColors(Color c)
    {
        foreach (PISpriteRenderer renderer in GetComponentsInChildren<PISpriteRenderer>())
            renderer.PColor = c;
        GetComponent<TextMesh>().color = c;
    }
}
