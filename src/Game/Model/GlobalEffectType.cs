/*
 * Global effects; GraveEffect, the zero value, is the default one.
 */
namespace LORRETEC.Game.Model
{
    public enum GlobalEffectType
    {
        GraveEffect,
        LacrosseHitEffect
    }
}
