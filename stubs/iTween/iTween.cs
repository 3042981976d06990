// Stand-in for the iTween tweening plug-in (not the real library): ValueTo adds an iTween component to the target,
// whose Update tweens a float in the frame loop and sends "onupdate"/"oncomplete" by name to the target object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInOutQuad
    }

    public enum LoopType
    {
        none,
        pingPong
    }

    private float from;
    private float to;
    private float duration;
    private float delayLeft;
    private float elapsed;
    private bool ignoreTimeScale;
    private EaseType easeType;
    private LoopType loopType;
    private bool reverse;
    private bool stopped;

    private string onUpdate;
    private GameObject onUpdateTarget;
    private string onComplete;
    private GameObject onCompleteTarget;
    private object onCompleteParams;

    /// <summary>
    /// Pairs of key and value, keys lower-cased as iTween reads them.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween.Hash: odd number of arguments, the last one is ignored.");
        }

        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        }

        return table;
    }

    /// <summary>
    /// Tweens a float from "from" to "to" over "time" seconds (1 by default) after "delay", calling "onupdate"
    /// with the value each frame and "oncomplete" at the end of each run.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        if (!args.Contains("from") || !args.Contains("to"))
        {
            Debug.LogError("iTween.ValueTo needs \"from\" and \"to\".");
            return;
        }

        var tween = target.AddComponent<iTween>();
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
        tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delayLeft = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.ignoreTimeScale = args.Contains("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"]);
        tween.easeType = args.Contains("easetype") ? ReadEnum<EaseType>(args["easetype"]) : EaseType.linear;
        tween.loopType = args.Contains("looptype") ? ReadEnum<LoopType>(args["looptype"]) : LoopType.none;
        tween.onUpdate = args["onupdate"] as string;
        tween.onUpdateTarget = (args["onupdatetarget"] as GameObject) ?? target;
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
        tween.onCompleteParams = args["oncompleteparams"];
    }

    /// <summary>
    /// Stops every tween on the target at once; their components are destroyed at frame end.
    /// </summary>
    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    private static T ReadEnum<T>(object value) where T : struct
    {
        if (value is T typed)
        {
            return typed;
        }

        return (T)Enum.Parse(typeof(T), value.ToString(), true);
    }

    private void Update()
    {
        if (stopped)
        {
            return;
        }

        float deltaTime = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delayLeft > 0f)
        {
            delayLeft -= deltaTime;
            if (delayLeft > 0f)
            {
                return;
            }

            deltaTime = -delayLeft;
            delayLeft = 0f;
        }

        elapsed += deltaTime;
        float start = reverse ? to : from;
        float end = reverse ? from : to;

        if (elapsed < duration)
        {
            Send(onUpdateTarget, onUpdate, start + (end - start) * Ease(elapsed / duration));
            return;
        }

        Send(onUpdateTarget, onUpdate, end);
        if (stopped)
        {
            return;
        }

        if (loopType == LoopType.none)
        {
            stopped = true;
            Destroy(this);
        }
        else
        {
            reverse = !reverse;
            elapsed = 0f;
        }

        Send(onCompleteTarget, onComplete, onCompleteParams);
    }

    private float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            default:
                return t;
        }
    }

    private static void Send(GameObject target, string method, object value)
    {
        if (string.IsNullOrEmpty(method) || target == null)
        {
            return;
        }

        if (value == null)
        {
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
