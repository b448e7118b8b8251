using UnityEngine;

/// <summary>
/// The colours the code puzzles share: one per block type, the variable colour, and the cyan,
/// grey and red that programs and screens tint with.
/// </summary>
public class MaterialHandler : MonoBehaviour
{
	public static MaterialHandler instance;

	public Color codeVariable = new Color(1f, 0.6f, 0f);
	public Color continueBlock = new Color(0.2f, 1f, 0.2f);
	public Color restartBlock = new Color(1f, 0.2f, 0.2f);
	public Color shiftBlock = new Color(1f, 0.9f, 0.2f);
	public Color splitBlock = new Color(0.8f, 0.3f, 1f);
	public Color teleportBlock = new Color(0.3f, 0.5f, 1f);
	public Color cyan = new Color(0f, 1f, 1f);
	public Color grey = new Color(0.5f, 0.5f, 0.5f);
	public Color red = new Color(1f, 0f, 0f);

	void Awake()
	{
		instance = this;
	}
}
