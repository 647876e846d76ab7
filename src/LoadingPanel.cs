/*
 * Shows a blocking loading overlay. SetOn activates the object and fades in its background, and
 * OnEnable starts a looping type-out tween on the label. SetOff deactivates the object, and
 * OnDisable then kills that tween. The static isOn follows the last SetOn or SetOff call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingPanel : MonoBehaviour
{
    public Transform myTp;
    public Image myBG;
    public Text text;

    public static bool isOn;

    void Awake()
    {
        myTp = transform;
    }

    void OnEnable()
    {
        // Types "LOADING..." over 2 seconds and back again, endlessly (−1 loops, yoyo).
        text.DOText("LOADING...", 2f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDisable()
    {
        text.DOKill();
    }
    public void SetOn()
    {
        gameObject.SetActive(true);
        Debug.Log("called");
        isOn = true;
        // Each SetOn starts the background from transparent and fades it to 90% opacity over one
        // second.
        myBG.color = Color.clear;
        myBG.DOFade(0.9f, 1f);
    }

    public void SetOff()
    {
        gameObject.SetActive(false);
        Debug.Log("denined");
        isOn = false;
    }
}
