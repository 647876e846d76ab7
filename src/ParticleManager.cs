/*
 * Exposes the last awoken instance statically so any script can spawn the pooled despawn effect at
 * a monster's position.
 */
using UnityEngine;
using EZ_Pooling;
using CodeStage.AntiCheat.ObscuredTypes;
public class ParticleManager : MonoBehaviour
{
    public static ParticleManager Instance;

    public Transform despawnParticle;
    
    void Awake()
    {
        Instance = this;
    }
   public void OnDespawnMob(Vector3 pos)
    {
        EZ_PoolManager.Spawn(despawnParticle, pos, Quaternion.identity);
    }

}
