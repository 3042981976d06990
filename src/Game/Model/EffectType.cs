/*
 * Effect kinds; Healing is the only value, so also the default.
 */
namespace LORRETEC.Game.Model
{
    public enum EffectType
    {
        Healing
    }
}
