/*
 * Battle attack that waits 0.1 seconds, then instantiates the magic prefab at this object facing
 * the attack target and plays its sound. Attack returns a fixed 0.5 second duration.
 */
using UnityEngine;
using DG.Tweening;

public class StaffBattle : MonoBehaviour, IBattleWeapon
{
    public Transform attackTarget;

    public GameObject magic;

    public float Attack()
    {
        // The direction is taken when Attack is called, not when the delayed spawn runs.
        var direction = attackTarget.position - transform.position;
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(0.1f);
        sequence.AppendCallback(() =>
        {
            Instantiate(magic, transform.position, Quaternion.LookRotation(direction));
            SoundManager.Instance.PlaySFXAt(73, transform.position, 0.8f, 1, 0, 1, 1);
        });
        sequence.Play();

        return GetAttackDuration();
    }

    public float GetAttackDuration()
    {
        return 0.5f;
    }

    public string GetAttackName()
    {
        return Idioma.Instance.GetText("BATTLE_WEAPON_RON");
    }
}
