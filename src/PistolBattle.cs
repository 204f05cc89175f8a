/*
 * Battle attack that fires three shots at the attack target. Each shot plays a muzzle sound and an
 * impact sound and takes tracer, muzzle flash and impact particles from three pools created in
 * Awake. Attack schedules the shots on a DOTween sequence and returns a fixed duration.
 */
using DG.Tweening;
using UnityEngine;

public class PistolBattle : MonoBehaviour, IBattleWeapon
{
    public Transform attackTarget;

    public GameObject hitParticle;
    public GameObject tracerParticle;
    public GameObject muzzleParticle;
    public Transform muzzlePoint;

    private EZObjectPools.EZObjectPool poolHit;
    private EZObjectPools.EZObjectPool poolTracer;
    private EZObjectPools.EZObjectPool poolMuzzle;

    private void Awake()
    {
        poolHit = EZObjectPools.EZObjectPool.CreateObjectPool(hitParticle, hitParticle.name, 4, true, true, true);
        poolTracer = EZObjectPools.EZObjectPool.CreateObjectPool(tracerParticle, tracerParticle.name, 4, true, true, true);
        poolMuzzle = EZObjectPools.EZObjectPool.CreateObjectPool(muzzleParticle, muzzleParticle.name, 4, true, true, true);
    }

    public string GetAttackName()
    {
        return Idioma.Instance.GetText("BATTLE_WEAPON_JIM");
    }

    public float GetAttackDuration()
    {
        return 0.8f;
    }

    public float Attack()
    {
        // Direction and tracer length are captured once, so all three shots share them even if the
        // target moves. Only the hit point is re-read at each shot.
        var direction = attackTarget.position - transform.position;
        var tracerDistance = Vector3.Distance(transform.position, attackTarget.position);
        
        var sequence = DOTween.Sequence();

        // Shots fire at 0.2, 0.35 and 0.5 seconds, inside the 0.8 seconds reported as the attack's
        // duration.
        sequence.AppendInterval(0.2f);
        sequence.AppendCallback(() =>
        {
            AttackEffect(direction, attackTarget.position, tracerDistance);
        });
        sequence.AppendInterval(0.15f);
        sequence.AppendCallback(() =>
        {
            AttackEffect(direction, attackTarget.position, tracerDistance);
        });
        sequence.AppendInterval(0.15f);
        sequence.AppendCallback(() =>
        {
            AttackEffect(direction, attackTarget.position, tracerDistance);
        });

        sequence.Play();

        return GetAttackDuration();
    }

    private void AttackEffect(Vector3 direction, Vector3 hitPoint, float tracerDistance)
    {
        SoundManager.Instance.PlaySFXAt(38, muzzlePoint.position, 0.3f, 1, 0.1f, 1, 1.5f);
        GameObject tracer;
        // Tracer, muzzle flash and impact all face along the firing direction.
        poolTracer.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(direction), out tracer);
        poolMuzzle.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(direction));
        // The tracer is only sized through its EffectTracer when the pool handed one out.
        if(tracer != null)
        {
            tracer.GetComponent<EffectTracer>().DoEffect(tracerDistance);
        }
        poolHit.TryGetNextObject(hitPoint, Quaternion.LookRotation(direction));
        SoundManager.Instance.PlaySFXAt(39, hitPoint, 0.3f, 1, 0.1f, 1, 2f);
    }
}
