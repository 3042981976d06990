/*
 * Bullet kinds; Common is another name for Default, the zero value.
 */
namespace LORRETEC.Game.Model
{
    public enum TowerBulletType
    {
        Default,
        Common = Default,
        Rotating,
        Laser,
        Electric
    }
}
