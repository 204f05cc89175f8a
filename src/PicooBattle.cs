/*
 * Battle attack that tweens the object up, pauses, dives to the attack target with a pooled hit
 * effect, and jumps back to its recorded home position. All of these steps run as one DOTween
 * sequence started from Attack.
 */
using DG.Tweening;
using UnityEngine;

public class PicooBattle : MonoBehaviour, IBattleWeapon
{
    public Transform attackTarget;

    public GameObject particlesHit;

    public float hightFly = 2;
    public float hightFlyDuration = 0.2f;
    public float flyInterval = 0.2f;
    public float moveDuration = 0.2f;
    public float jumpHight = 1;
    public float jumpDuration = 0.2f;

    private Vector3 defaultPosition;
    /// <summary>
    /// The home position is captured on the first Attack only, so later attacks return to the same
    /// spot rather than to wherever an earlier tween left the object.
    /// </summary>
    private bool defaultSet;

    private EZObjectPools.EZObjectPool poolHit;

    private void Awake()
    {
        poolHit = EZObjectPools.EZObjectPool.CreateObjectPool(particlesHit, particlesHit.name, 10, false, true, true);
    }

    public string GetAttackName()
    {
        return Idioma.Instance.GetText("BATTLE_WEAPON_PICOO");
    }

    public float GetAttackDuration()
    {
        // With the defaults this is 0.2 + 0.2 + 0.2 + 0.1 = 0.7 seconds.
        return hightFlyDuration + flyInterval + moveDuration + 0.1f;
    }

    public float Attack()
    {
        if (!defaultSet)
        {
            defaultSet = true;
            defaultPosition = transform.position;
        }

        SoundManager.Instance.PlaySFXAt(90, transform.position, 1, 1, 0.15f, 1, 4);
        var sequence = DOTween.Sequence();
        // Rises relative to the home height, not the current height, so repeated attacks peak at
        // the same level.
        sequence.Append(transform.DOMoveY(defaultPosition.y + hightFly, hightFlyDuration).SetEase(Ease.OutBack));
        sequence.AppendInterval(flyInterval);
        sequence.AppendCallback(() =>
        {
            SoundManager.Instance.PlaySFXAt(89, transform.position, 1, 1, 0.15f, 1, 3);
        });
        sequence.Append(transform.DOMove(attackTarget.position, moveDuration).SetEase(Ease.InSine));
        sequence.AppendCallback(() =>
        {
            poolHit.TryGetNextObject(attackTarget.position, particlesHit.transform.rotation);
        });
        sequence.Append(transform.DOJump(defaultPosition, jumpHight, 1, jumpDuration).SetEase(Ease.OutSine));
        sequence.Play();

        return GetAttackDuration();
    }
}
