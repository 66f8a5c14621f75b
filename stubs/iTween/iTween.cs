// Stand-in for the iTween asset: a component that moves, scales, rotates or colours its object over
// time (or at a speed) after a delay, with the named ease and loop, then sends its oncomplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only nine of iTween's ease types exist here, while iTween's EaseType has many more, such as
    /// easeInQuad or easeOutElastic, so any other name makes Enum.Parse in Launch throw.
    /// </summary>
    public enum EaseType { linear, easeOutExpo, easeOutCubic, easeInCubic, easeInOutCubic, easeInOutQuad, easeOutCirc, easeOutBounce, spring }
    public enum LoopType { none, loop, pingPong }

    public string type = "";
    public Hashtable args = new Hashtable();
    float elapsed, time = 1f, delay;
    bool running, forward = true;
    EaseType ease = EaseType.easeOutExpo;
    LoopType loop = LoopType.none;
    Vector3 from, to;
    Color fromColor, toColor;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // With an odd count this drops the last item without a word, whereas iTween's Hash logs an
        // error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "rotateby", args); }
    public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, "color", args); }
    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, "punchposition", args); }
    public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, "punchrotation", args); }
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, "shake", Hash("amount", amount, "time", time)); }
    public static void Stop(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) Destroy(t); }
    public static void Stop(GameObject target, bool includechildren)
    {
        foreach (iTween t in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>()) Destroy(t);
    }

    /// <summary>A new tween of the same kind replaces the one running on the object.</summary>
    static void Launch(GameObject target, string type, Hashtable args)
    {
        foreach (iTween old in target.GetComponents<iTween>())
            if (old.type == type) Destroy(old);
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.args = args;
        tween.time = args.Contains("time") ? Number("time", args) : 1f;
        tween.delay = args.Contains("delay") ? Number("delay", args) : 0f;
        if (args["easetype"] is EaseType e) tween.ease = e;
        else if (args["easetype"] is string s) tween.ease = (EaseType)Enum.Parse(typeof(EaseType), s);
        if (args["looptype"] is LoopType l) tween.loop = l;
        else if (args["looptype"] is string ls) tween.loop = (LoopType)Enum.Parse(typeof(LoopType), ls);
    }

    static float Number(string key, Hashtable args) { return Convert.ToSingle(args[key]); }
    bool Local { get { return args["islocal"] is bool b && b; } }

    Vector3 Target(string key, Vector3 current)
    {
        Vector3 v = args[key] is Vector3 given ? given : current;
        if (args.Contains("x")) v.x = Number("x", args);
        if (args.Contains("y")) v.y = Number("y", args);
        if (args.Contains("z")) v.z = Number("z", args);
        return v;
    }

    void Begin()
    {
        running = true;
        switch (type)
        {
            case "move":
                from = Local ? transform.localPosition : transform.position;
                to = Target("position", from);
                break;
            case "scale":
                from = transform.localScale;
                to = Target("scale", from);
                break;
            case "rotate":
                from = Local ? transform.localEulerAngles : transform.eulerAngles;
                to = Target("rotation", from);
                for (int i = 0; i < 3; i++) to[i] = from[i] + Mathf.DeltaAngle(from[i], to[i]);
                break;
            case "rotateby":
                from = Local ? transform.localEulerAngles : transform.eulerAngles;
                to = from + Target("amount", Vector3.zero) * 360f;
                break;
            case "color":
                fromColor = CurrentColor();
                toColor = args["color"] is Color c ? c : fromColor;
                if (args.Contains("r")) toColor.r = Number("r", args);
                if (args.Contains("g")) toColor.g = Number("g", args);
                if (args.Contains("b")) toColor.b = Number("b", args);
                if (args.Contains("a")) toColor.a = Number("a", args);
                break;
            case "punchposition":
            case "shake":
                from = Local ? transform.localPosition : transform.position;
                to = Target("amount", Vector3.zero);
                break;
            case "punchrotation":
                from = transform.localEulerAngles;
                to = Target("amount", Vector3.zero);
                break;
        }
        // Only move tweens honour speed in this stub, while iTween also accepts speed for other
        // tweens such as ScaleTo and RotateTo.
        if (args.Contains("speed") && (type == "move"))
            time = Vector3.Distance(from, to) / Mathf.Max(Number("speed", args), 0.0001f);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (!running)
        {
            if (elapsed < delay) return;
            elapsed -= delay;
            Begin();
        }
        float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
        Apply(forward ? t : 1f - t);
        if (t < 1f) return;
        // This stub sends oncomplete only when a non-looping tween ends, whereas iTween also sends
        // it at the end of each loop. It never sends onstart or onupdate, which iTween supports.
        if (loop == LoopType.none)
        {
            if (args["oncomplete"] is string message)
            {
                GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
                receiver.SendMessage(message, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
            }
            Destroy(this);
            return;
        }
        elapsed = 0f;
        if (loop == LoopType.pingPong) forward = !forward;
    }

    void Apply(float t)
    {
        float e = Ease(t);
        switch (type)
        {
            case "move": SetPosition(Vector3.LerpUnclamped(from, to, e)); break;
            case "scale": transform.localScale = Vector3.LerpUnclamped(from, to, e); break;
            case "rotate":
            case "rotateby":
                if (Local) transform.localEulerAngles = Vector3.LerpUnclamped(from, to, e);
                else transform.eulerAngles = Vector3.LerpUnclamped(from, to, e);
                break;
            case "color": SetColor(Color.Lerp(fromColor, toColor, e)); break;
            case "punchposition": SetPosition(from + to * Punch(t)); break;
            case "punchrotation": transform.localEulerAngles = from + to * Punch(t); break;
            case "shake":
                Vector3 r = new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z));
                SetPosition(t < 1f ? from + r * (1f - t) : from);
                break;
        }
    }

    void SetPosition(Vector3 p) { if (Local) transform.localPosition = p; else transform.position = p; }

    /// <summary>Swings past the amount and back, dying out to rest at the end.</summary>
    static float Punch(float t) { return t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 4f) * (1f - t); }

    Color CurrentColor()
    {
        SpriteRoot sprite = GetComponent<SpriteRoot>();
        if (sprite != null) return sprite.Color;
        SpriteText text = GetComponent<SpriteText>();
        if (text != null) return text.color;
        return renderer != null ? renderer.material.color : Color.white;
    }

    /// <summary>Colours the object and its children, as iTween does by default.</summary>
    void SetColor(Color c)
    {
        // Children are always coloured here, because the includechildren argument that iTween's
        // ColorTo reads is ignored.
        foreach (SpriteRoot s in GetComponentsInChildren<SpriteRoot>(true)) s.SetColor(c);
        foreach (SpriteText s in GetComponentsInChildren<SpriteText>(true)) s.color = c;
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.material.color = c;
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.linear: return t;
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2 * t + 2, 3) / 2f;
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2 * t + 2, 2) / 2f;
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.spring: return t >= 1f ? 1f : 1f - Mathf.Cos(t * Mathf.PI * 3f) * (1f - t) * (1f - t);
        }
        return t;
    }

    static float Bounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
