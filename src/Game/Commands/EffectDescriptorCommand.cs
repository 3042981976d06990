/*
 * Heals gradually over an effect's duration by running a coroutine on the given MonoBehaviour,
 * passing each frame's share of the healing to the health callback, then passing itself to the end
 * callback once the duration has elapsed.
 */
using System;
using System.Collections.Generic;
using LORRETEC.ScriptableObjects;
using UnityEngine;
using System.Collections;

namespace LORRETEC.Game.Commands
{
    public class EffectDescriptorCommand : BaseCommand
    {
        MonoBehaviour parent;
        EffectDescriptor effectDescriptor;
        Action<float> addHealthAction;
        Action<BaseCommand> endCallbackAction;
        float lifetime;
        public EffectDescriptorCommand(MonoBehaviour parent, EffectDescriptor effectDescriptor, Action<float> addHealthAction, Action<BaseCommand> endCallbackAction)
        {
            this.parent = parent;
            this.effectDescriptor = effectDescriptor;
            this.addHealthAction = addHealthAction;
            this.endCallbackAction = endCallbackAction;
            // Countdown of remaining seconds; a duration of zero or less skips the loop entirely.
            lifetime = effectDescriptor.effectDuration;
        }

        public override void Execute()
        {
            parent.StartCoroutine(ProcessEffect());
        }

        private IEnumerator ProcessEffect()
        {
            // Waits one frame before applying any healing.
            yield return null;
            while (lifetime > 0f)
            {
                lifetime -= Time.deltaTime;
                // Healing rate times frame time, e.g. 10 healing over 2 seconds at 0.02 seconds
                // per frame gives 0.1 per frame.
                float health = Time.deltaTime * (effectDescriptor.healing / effectDescriptor.effectDuration);
                addHealthAction.Invoke(health);
                yield return null;
            }
            endCallbackAction.Invoke(this);
        }
    }
}
