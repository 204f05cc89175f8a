/// <summary>
/// Weapon used in the battle scene: Attack starts the attack and returns how long it lasts.
/// </summary>
public interface IBattleWeapon
{
    string GetAttackName();
    float GetAttackDuration();
    float Attack();
}
