/*
 * Battle attack whose Attack call only plays a sound and reports a 1.4 second duration. The vortex
 * effect is spawned separately through the public SpawnVortex method.
 */
using UnityEngine;
using DG.Tweening;

public class SwordBattle : MonoBehaviour, IBattleWeapon
{
    public GameObject vortexParticles;

    public Transform targetPosition;

    private EZObjectPools.EZObjectPool poolVortex;

    private void Awake()
    {
        poolVortex = EZObjectPools.EZObjectPool.CreateObjectPool(vortexParticles, vortexParticles.name, 2, true, true, true);
    }

    public float Attack()
    {
        SoundManager.Instance.PlaySFXAt(59, transform.position, 1, 1, 0, 1, 2);
        return GetAttackDuration();
    }

    public void SpawnVortex()
    {
        // The vortex is placed 1.8 units along world X from the target and uses the prefab's own
        // rotation.
        poolVortex.TryGetNextObject(targetPosition.position + new Vector3(1.8f, 0, 0), vortexParticles.transform.rotation);
        SoundManager.Instance.PlaySFXAt(62, targetPosition.position, 1, 1, 0, 1, 4);
    }

    public float GetAttackDuration()
    {
        return 1.4f;
    }

    public string GetAttackName()
    {
        return Idioma.Instance.GetText("BATTLE_WEAPON_LIZ");
    }
}
