// Stand-in for the iTween tweening library: MoveTo moves the object at "speed" units per second or
// over "time" seconds of game time, eased, then sends "oncomplete" to it; Stop ends the move.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutQuad }

    Vector3 from, to;
    float duration, elapsed;
    EaseType easeType;
    string oncomplete;
    bool running;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null) tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.duration = args.ContainsKey("speed")
            ? Vector3.Distance(tween.from, tween.to) / Convert.ToSingle(args["speed"])
            : Convert.ToSingle(args["time"]);
        // Without an easetype, the move is linear in this stub, while iTween defaults to
        // easeOutExpo.
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.oncomplete = args["oncomplete"] as string;
        tween.elapsed = 0;
        tween.running = true;
    }

    public static void Stop(GameObject target)
    {
        iTween tween = target.GetComponent<iTween>();
        // This stub only halts the move, while iTween destroys the tween components.
        if (tween != null) tween.running = false;
    }

    void Update()
    {
        if (!running) return;
        elapsed += Time.deltaTime;
        float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
        float eased = easeType == EaseType.easeInOutQuad ? (t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t)) : t;
        transform.position = Vector3.Lerp(from, to, eased);
        if (t < 1) return;
        running = false;
        if (oncomplete != null) gameObject.SendMessage(oncomplete);
    }
}
