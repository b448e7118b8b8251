/*
 * Fills the load_bar in random-length steps, then marks the loading text complete, plays a blip
 * and switches to the screen named in the Inspector; Start runs it when loadOnStart is set.
 */
using UnityEngine;
using System.Collections;
using DesignTools;
using System;

public class LoadBarController : MonoBehaviour
{
    [SerializeField] bool loadOnStart;
    [SerializeField] string onCompleteScreenSwitch;
    
    void Start()
    {
        if (loadOnStart) StartCoroutine(DoLoad());
    }
    
    public IEnumerator DoLoad()
    {
        LoadBar bar = GameObject.Find("load_bar").GetComponent<LoadBar>();
        
        bar.ShowPercent(0f);
        float loadPercent = 0f;
        
        while(loadPercent < 100)
        {
            // Random.Range with ints excludes the max, so each wait is 10 to 199 ms; 25 steps of
            // 4% take roughly 0.25 to 5 seconds in total.
            yield return new WaitForSeconds(UnityEngine.Random.Range(10, 200) * 0.001f);
            loadPercent += 4f;
            bar.ShowPercent(loadPercent * 0.01f);
        }
        
        GameObject.Find("loadingtext").GetComponent<TextMesh>().text = "LOADING COMPLETE";
        GameObject.Find("loadingtext").GetComponent<RedBlueEffect>().UpdateEffect();
        AudioController.Instance.PlaySound("blip1");
        
        ScreenSwitcher.instance.SwitchToScreen(onCompleteScreenSwitch);
    }
    
}
