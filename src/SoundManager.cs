/*
 * Plays one-shot effects through the AudioSource on this object and background music through the
 * AudioSource of a child named BGM. Instance is set in Awake so other managers can call it
 * directly. Mute states live in static fields: each toggle flips its field and applies it to the
 * matching source, and Awake reapplies both to a fresh instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance =null;
    private AudioSource source;
    public AudioSource BGMSource;
    public AudioClip[] popClip;
    public AudioClip OnPurchaseSuccessClip;
    public AudioClip ButtonClick;
    public AudioClip OnDeniedClip;
    public AudioClip OnSuccessUpgradeClip;
    public AudioClip OnRewardClip;
    public AudioClip StorePanelBounceClip;
    public AudioClip OnSuccessStageClip;
    public AudioClip OnFailedStageClip;
    public static bool muted = false;
    public static bool BGMmuted = false;
    public AudioClip StampClip;

    public AudioClip OnDucksEnableClip;
    public AudioClip OnDucksDisableClip;

    public AudioClip OnHitEnemyClip;
    public AudioClip OnHitBothClip;




    void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
        source.mute = muted;
        // A child object named BGM with an AudioSource must exist, or this line throws.
        BGMSource = transform.Find("BGM").GetComponent<AudioSource>();
        BGMSource.mute = BGMmuted;

    }
    public void Pop(int index)
    {
        // Index 2 maps to the first clip, so callers must pass at least 2. Larger values clamp to
        // the last clip; for example, with 5 clips, index 9 gives 7, which is clamped to 4.
        int soundIndex = index-2;
        if (soundIndex > popClip.Length - 1)
            soundIndex = popClip.Length - 1;
        source.PlayOneShot(popClip[soundIndex],1f);
    }
    /// <summary>
    /// Plays the first index pop clips in order, 0.05 seconds apart, so index must not exceed
    /// popClip.Length.
    /// </summary>
    IEnumerator DelayPop(int index)
    {
        
        for(int i=0; i<index;i++)
        {
            source.PlayOneShot(popClip[i], 1f);
            yield return new WaitForSeconds(0.05f);
        }
    }
    public void SetBGMMute()
    {
        // Toggles the music mute state rather than setting it, so each call reverses the previous
        // one.
        BGMmuted = !BGMmuted;
        BGMSource.mute = BGMmuted;
    }
    public void SetMute()
    {
        muted = !muted;
        source.mute = muted;
    }

    public void OnDenied()
    { 
        source.PlayOneShot(OnDeniedClip, 1f);
    }
    public void OnSuccess()
    {
        source.PlayOneShot(OnSuccessUpgradeClip, 1f);
    }
    public void OnStamp()
    {
        source.PlayOneShot(StampClip, 1f);
    }
    public void OnButtonClicked()
    {
        source.PlayOneShot(ButtonClick, 1f);
    }
    public void OnStorePanelEnable()
    {
        source.PlayOneShot(StorePanelBounceClip, 1f);
    }
    public void OnDuckEnable()
    {
        source.PlayOneShot(OnDucksEnableClip, 1f);
    }
    public void OnRewardSuccess()
    {
        source.PlayOneShot(OnRewardClip, 1f);
    }
    public void OnPurchaseSuccess()
    {
        source.PlayOneShot(OnPurchaseSuccessClip, 1f);
    }
    public void OnDuckDisable()
    {
        source.PlayOneShot(OnDucksDisableClip, 1f);
    }
    public void OnClearStage()
    {
        source.PlayOneShot(OnSuccessStageClip, 1f);
    }
    public void OnFailedStage()
    {
        source.PlayOneShot(OnFailedStageClip, 1f);
    }
    public void OnHitEnemy()
    {
        source.PlayOneShot(OnHitEnemyClip, 1f);
    }
    public void OnHitBoth()
    {
        source.PlayOneShot(OnHitBothClip, 1f);
    }
}
