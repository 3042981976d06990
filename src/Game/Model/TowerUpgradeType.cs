/*
 * Tower upgrade kinds; Damage, the zero value, is the default one.
 */
namespace LORRETEC.Game.Model
{
    public enum TowerUpgradeType
    {
        Damage,
        Range,
        TimeBetweenFire,
        TargetStrongestOrder,
        TargetWeakestOrder
    }
}
