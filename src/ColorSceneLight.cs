using UnityEngine;

/// <summary>
/// The scene's light: a screen tints it, and ResetColor gives it back the colour it started with.
/// </summary>
public class ColorSceneLight : MonoBehaviour
{
	public static ColorSceneLight instance;

	private Light sceneLight;
	private Color startColor;

	void Awake()
	{
		instance = this;
		sceneLight = GetComponent<Light>();
		startColor = sceneLight.color;
	}

	public void SetColor(Color color)
	{
		sceneLight.color = color;
	}

	public void ResetColor()
	{
		sceneLight.color = startColor;
	}
}
