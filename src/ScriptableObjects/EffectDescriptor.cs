/*
 * Holds designer-set data for one effect: its type, how long it lasts and a healing amount.
 */
using UnityEngine;
using LORRETEC.Game.Model;

namespace LORRETEC.ScriptableObjects
{
    [CreateAssetMenu(fileName = "EffectDescriptor", menuName = "LORRETEC/EffectDescriptor")]
    public class EffectDescriptor : ScriptableObject
    {
        public string effectName;
        
        [Header("Effect Settings")]
        public EffectType effectType;
        public float effectDuration;
        public int healing;
    }
}
