/*
 * Base for components that apply an effect to a TowerBullet through a single Execute call, which
 * each subclass implements.
 */
using UnityEngine;

namespace LORRETEC.Game.Effects
{
    public abstract class TowerBulletEffectBase : MonoBehaviour
    {
        public abstract void Execute(TowerBullet bullet);
    }
}
