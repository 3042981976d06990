/*
 * Heals over time. Execute resets the remaining time to the descriptor's duration and starts a
 * coroutine on the parent. Each frame, that coroutine passes a share of the healing amount to the
 * callback until the time runs out.
 */
using System;
using System.Collections;
using LORRETEC.ScriptableObjects;
using UnityEngine;
using LORRETEC.Game.Commands;

namespace LORRETEC.Game.Commands
{
    public class HealthpackCommand : BaseCommand
    {
        private MonoBehaviour parent;
        private EffectDescriptor effectDescriptor;
        private Action<float> addHealthAction;

        private float lifetime;

        public HealthpackCommand(MonoBehaviour parent, EffectDescriptor effectDescriptor,
            Action<float> addHealthAction)
        {
            this.parent = parent;
            this.effectDescriptor = effectDescriptor;
            this.addHealthAction = addHealthAction;

            lifetime = effectDescriptor.effectDuration;
        }

        public override void Execute()
        {
            lifetime = effectDescriptor.effectDuration;
            parent.StartCoroutine(ProcessEffect());
        }

        IEnumerator ProcessEffect()
        {
            yield return null;
            while (lifetime > 0f)
            {
                lifetime -= Time.deltaTime;

                // Healing rate per second times frame time: 30 healing over 3 seconds at 0.02 s
                // per frame gives 0.2 per frame.
                var health = Time.deltaTime * (effectDescriptor.healing / effectDescriptor.effectDuration);
                addHealthAction.Invoke(health);

                yield return null;
            }
        }
    }
}
