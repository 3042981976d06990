/*
 * A UnityEvent taking one string, made serializable so listeners can be set in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LORRETEC.Events
{
    [System.Serializable]
    public class LorretecStringEvent : UnityEvent<string>
    {
    }
}
