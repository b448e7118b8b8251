/*
 * Averages a set of volume sliders each frame and scales a soundwave's height between its min and
 * max by that average. When the average exceeds 0.8, it destroys the heart, plays blood particles
 * and disables itself. Half a second later it replaces the sliders with a hidden reward and
 * flattens the wave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundSlidersScreen : MonoBehaviour
{
    [SerializeField]
    private GameObject heart;

    [SerializeField]
    private ParticleSystem bloodParticles;

    [SerializeField]
    private Transform soundwave;
    [SerializeField]
    private float maxWaveHeight;
    [SerializeField]
    private float minWaveHeight;

    [SerializeField]
    private List<VolumeSlider> sliders = new List<VolumeSlider>();

    [SerializeField]
    private GameObject slidersParent;

    [SerializeField]
    private GameObject hiddenReward;

    void Update()
    {
        if (PauseMenu.paused)
            return;

        float totalValue = 0f;

        foreach (VolumeSlider slider in sliders)
        {
            totalValue += slider.sliderAmount;
        }

        // For example, sliders at 1, 0.8 and 0.7 average about 0.833, which is above the success
        // threshold.
        totalValue /= sliders.Count;
        soundwave.localScale = new Vector2(soundwave.localScale.x, minWaveHeight + totalValue * (maxWaveHeight - minWaveHeight));
        
        if (totalValue > 0.8f)
        {
            OnSuccess();
        }
    }

    void OnSuccess()
    {
        ScreenEffects.instance.QuickFlash();
        Destroy(heart);
        bloodParticles.Play();
        // Disabling the component stops Update, so OnSuccess runs only once. The coroutine started
        // next still runs, because disabling a MonoBehaviour does not stop its coroutines.
        enabled = false;
        StartCoroutine(WaitThenFlash());
    }

    private IEnumerator WaitThenFlash()
    {
        yield return new WaitForSeconds(0.5f);
        ScreenEffects.instance.Flash();
        Destroy(slidersParent);
        hiddenReward.SetActive(true);
        soundwave.localScale = new Vector2(soundwave.localScale.x, minWaveHeight);
    }
}
