/*
 * Enemy effects; None is set to zero, so it is the default.
 */
namespace LORRETEC.Game.Model
{
    public enum EnemyEffectType
    {
        None = 0,
        Electrocuted,
        SmokePuffs,
        Texting
    }
}
