/*
 * Animates a tutorial hand by swapping between two sprites every 0.1 seconds while enabled, and
 * lets callers move it to a world position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutoHand : MonoBehaviour
{
    Image myImage;

    public Sprite[] aniImages;
    public RectTransform myRect;

    bool yes;

    void Awake()
    {
        myImage = GetComponent<Image>();
        myRect = GetComponent<RectTransform>();
    }


    private void OnEnable()
    {
        // Started by name so OnDisable can stop it by the same name.
        StartCoroutine("ani");
    }

    private void OnDisable()
    {
        StopCoroutine("ani");
    }

    IEnumerator ani()
    {
        WaitForSeconds delays = new WaitForSeconds(0.1f);
        bool toggle = false;
        while (true)
        {
            // Starts on aniImages[1] and then alternates with [0], so the array needs at least two
            // sprites.
            myImage.sprite = aniImages[toggle ? 0 : 1];
            toggle = !toggle;
            yield return delays;
        }
    }

    public void GetMyPosition(Vector2 pos)
    {
        transform.position = pos;
    }
}
