/*
 * Fills a load bar once per second and raises a static level, starting at 50, on each fill. The
 * level persists across instances. Levels below 100 are shown with particles and a sound; from 100
 * on, the label shows an overflow message instead.
 */
using UnityEngine;

public class SuccessScreen : MonoBehaviour
{
	public LoadBar bar;

	public TextMesh levelText;

	public ParticleSystem particles;

	private float percent;

	private float incrementSpeed = 100f;

	private static int level = 50;

	private void Update()
	{
		if (!PauseMenu.paused)
		{
			percent += incrementSpeed * Time.deltaTime;
			bar.ShowPercent(percent * 0.01f);
			// Percent restarts at 0, and anything above 100 in that frame is discarded.
			if (percent > 100f)
			{
				percent = 0f;
				level++;
				if (level < 100)
				{
					levelText.text = "LEVEL " + level;
					particles.Play();
					AudioController.Instance.PlaySound("levelup");
				}
				else
				{
					levelText.text = "!INT OVERFLOW ERROR!";
				}
				levelText.GetComponent<RedBlueEffect>().UpdateEffect();
			}
		}
	}
}
