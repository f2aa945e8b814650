// Stand-in for iTween: MoveTo and RotateTo move or turn an object over the given time of game time, then send onComplete.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds a new component that captures start and target at launch, eases between them by
/// Time.deltaTime, then removes itself and sends onComplete. Unlike iTween, the default ease is
/// easeInOutQuad rather than easeOutExpo, and keys such as delay are ignored.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutQuad }

    bool rotate;
    bool local;
    float duration;
    float elapsed;
    EaseType ease;
    Vector3 from;
    Vector3 to;
    GameObject completeTarget;
    string onComplete;

    // Keys are read without regard to case, as iTween does.
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    static void Launch(GameObject target, Hashtable args, bool rotate)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.rotate = rotate;
        tween.local = args["islocal"] is bool isLocal && isLocal;
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.ease = args["easetype"] is EaseType e ? e : EaseType.easeInOutQuad;
        tween.from = tween.Read();
        tween.to = new Vector3(Axis(args, "x", tween.from.x), Axis(args, "y", tween.from.y), Axis(args, "z", tween.from.z));
        tween.completeTarget = args["oncompletetarget"] as GameObject ?? target;
        tween.onComplete = args["oncomplete"] as string;
    }

    static float Axis(Hashtable args, string key, float current)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : current;
    }

    Vector3 Read()
    {
        if (rotate) return local ? transform.localEulerAngles : transform.eulerAngles;
        return local ? transform.localPosition : transform.position;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = duration > 0f ? Mathf.Clamp(elapsed / duration, 0f, 1f) : 1f;
        float e = ease == EaseType.linear ? k : k < 0.5f ? 2f * k * k : 1f - 2f * (1f - k) * (1f - k);
        if (rotate)
        {
            var angles = new Vector3(Turn(from.x, to.x, e), Turn(from.y, to.y, e), Turn(from.z, to.z, e));
            if (local) transform.localEulerAngles = angles;
            else transform.eulerAngles = angles;
        }
        else
        {
            Vector3 p = from + (to - from) * e;
            if (local) transform.localPosition = p;
            else transform.position = p;
        }
        if (k >= 1f)
        {
            Destroy(this);
            if (onComplete != null) completeTarget.SendMessage(onComplete);
        }
    }

    // The shorter way round.
    static float Turn(float a, float b, float t)
    {
        float d = ((b - a) % 360f + 540f) % 360f - 180f;
        return a + d * t;
    }
}
