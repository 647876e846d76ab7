/*
 * Despawns its own transform through StageManager delayTime seconds after each OnSpawned.
 */
using UnityEngine;
using System.Collections;

public class DelayDespawn : MonoBehaviour
{
    public float delayTime;

    void OnSpawned()
    {
        StartCoroutine (delayDespawn ());
    }
    IEnumerator delayDespawn()
    {
        yield return new WaitForSeconds (delayTime);
        StageManager.DoDespawn (transform);
    }
}
