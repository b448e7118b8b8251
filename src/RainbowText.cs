using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wraps every character in its own colour tag and rebuilds the whole string on each tick.
/// </summary>
[RequireComponent (typeof (TextMesh))]
public class RainbowText : MonoBehaviour {
    // Class to control various kinds of color cycling for text meshes.

    [SerializeField] private List<Color> colors;
    [SerializeField] private bool randomize, transparencyEffectsRBEffect;
    [SerializeField] private float cycleSpeed = 0.5f;

    private float cycleTimer;
    private string baseString;
    private int cycleIndex;

    void Start()
    {
        baseString = GetComponent<TextMesh>().text;
        // Colours are applied at once rather than after the first cycleSpeed delay.
        CycleColors();
    }

    void Update()
    {
        if (PauseMenu.paused) return;

        cycleTimer += Time.deltaTime;
        if (cycleTimer > cycleSpeed)
        {
            cycleTimer = 0;
            cycleIndex++;
            CycleColors();
        }
    }

    void CycleColors()
    {
        // Quick and dirty way to allows certain characters to not display
        // in the RB text effects as lots of color changes make the
        // RBEffect look buggy.
        string mask = string.Empty;
        string newString = string.Empty;
        // colors must hold at least one entry: with none, both branches fail to index or take a
        // modulo.
        for (int i = 0; i < baseString.Length; i++)
        {
            // Randomized color cycling is simple, just pick random colors.
            int colorIndex;
            if (randomize)
            {
                colorIndex = Random.Range(0, colors.Count);
            }
            // Non-randomized color cycling is based around index.
            else
            {
                // The colours walk one place along the text per tick. With 3 colours, character 4
                // at cycleIndex 1 gets colour 5 % 3 = 2.
                colorIndex = (i + cycleIndex) % colors.Count;

            }
            string hexColor = "#" + colors[colorIndex].ToHexStringRGBA();
            string character = "<color=" + hexColor + ">" + baseString.Substring(i, 1) + "</color>";
            newString += character;
            // Fully transparent characters keep their tag in the mask so they stay hidden in the
            // copies. All others go in as plain text.
            if (colors[colorIndex].a == 0) mask += character;
            else mask += baseString.Substring(i, 1);
        }
        GetComponent<TextMesh>().text = newString;

        // This bit explicitly checks whatever transparent characters,
        // to prevent background from ruining the mask.
        if (transparencyEffectsRBEffect)
        {
            RedBlueEffect rbEffect = GetComponent<RedBlueEffect>();
            if (rbEffect != null)
            {
                rbEffect.e1.GetComponent<TextMesh>().text = mask;
                rbEffect.e2.GetComponent<TextMesh>().text = mask;
            }
        }
    }

    /// <summary>
    /// Update keeps cycling, so the colours return on the next tick unless this component is
    /// disabled.
    /// </summary>
    public void Reset()
    {
        GetComponent<TextMesh>().text = baseString;
    }

    public void ChangeString(string newString)
    {
        // The shown text changes only at the next cycle.
        baseString = newString;
    }
}
