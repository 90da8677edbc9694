// Stand-in for iTween: MoveTo (to a position or along a path) and Hash; the tween runs over game time on an iTween component added to the target.
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo }
    public enum LoopType { none, loop, pingPong }

    Vector3[] m_path;
    Vector3? m_position;
    float? m_x, m_y, m_z;
    bool m_isLocal, m_moveToPath = true, m_running;
    float m_time = 1f, m_startTime;
    EaseType m_easeType = EaseType.easeOutExpo;
    LoopType m_loopType;
    string m_onUpdate, m_onComplete;
    GameObject m_onUpdateTarget, m_onCompleteTarget;
    object m_onUpdateParams, m_onCompleteParams;
    Vector3 m_from, m_to;
    Vector3[] m_points;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (iTween old in target.GetComponents<iTween>())
        {
            old.enabled = false;
            Object.Destroy(old);
        }
        target.AddComponent<iTween>().Setup(args);
    }

    void Setup(Hashtable args)
    {
        foreach (DictionaryEntry entry in args)
        {
            object v = entry.Value;
            // Keys other than these, such as speed, orienttopath, looktarget or onstart, are
            // ignored here, while iTween acts on them.
            switch (entry.Key.ToString().ToLowerInvariant())
            {
                case "path": m_path = v as Vector3[]; break;
                case "position": m_position = v is Transform t ? t.position : (Vector3)v; break;
                case "x": m_x = Convert.ToSingle(v); break;
                case "y": m_y = Convert.ToSingle(v); break;
                case "z": m_z = Convert.ToSingle(v); break;
                case "time": m_time = Convert.ToSingle(v); break;
                case "delay": m_startTime = Convert.ToSingle(v); break;
                case "islocal": m_isLocal = (bool)v; break;
                case "movetopath": m_moveToPath = (bool)v; break;
                case "easetype": m_easeType = v is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), v.ToString(), true); break;
                case "looptype": m_loopType = v is LoopType l ? l : (LoopType)Enum.Parse(typeof(LoopType), v.ToString(), true); break;
                case "onupdate": m_onUpdate = v as string; break;
                case "onupdatetarget": m_onUpdateTarget = v as GameObject; break;
                case "onupdateparams": m_onUpdateParams = v; break;
                case "oncomplete": m_onComplete = v as string; break;
                case "oncompletetarget": m_onCompleteTarget = v as GameObject; break;
                case "oncompleteparams": m_onCompleteParams = v; break;
            }
        }
        m_startTime += Time.time;
    }

    Vector3 Current
    {
        get { return m_isLocal ? transform.localPosition : transform.position; }
        set { if (m_isLocal) transform.localPosition = value; else transform.position = value; }
    }

    void BeginTween()
    {
        m_running = true;
        m_from = Current;
        if (m_path != null && m_path.Length > 0)
        {
            bool prepend = m_moveToPath && m_path[0] != m_from;
            m_points = new Vector3[m_path.Length + (prepend ? 1 : 0)];
            if (prepend) m_points[0] = m_from;
            m_path.CopyTo(m_points, prepend ? 1 : 0);
            return;
        }
        m_to = m_position ?? m_from;
        if (m_x.HasValue) m_to.x = m_x.Value;
        if (m_y.HasValue) m_to.y = m_y.Value;
        if (m_z.HasValue) m_to.z = m_z.Value;
    }

    void Update()
    {
        if (Time.time < m_startTime) return;
        if (!m_running) BeginTween();

        float elapsed = m_time > 0f ? (Time.time - m_startTime) / m_time : 1f;
        bool done = false;
        float t;
        switch (m_loopType)
        {
            case LoopType.loop: t = elapsed - Mathf.Floor(elapsed); break;
            case LoopType.pingPong: t = Mathf.PingPong(elapsed, 1f); break;
            default: done = elapsed >= 1f; t = Mathf.Clamp01(elapsed); break;
        }
        float eased = Ease(m_easeType, t);
        Current = m_points != null ? PointOnPath(m_points, eased) : Vector3.LerpUnclamped(m_from, m_to, eased);

        if (m_onUpdate != null) (m_onUpdateTarget != null ? m_onUpdateTarget : gameObject).SendMessage(m_onUpdate, m_onUpdateParams, SendMessageOptions.DontRequireReceiver);
        if (!done) return;
        enabled = false;
        Destroy(this);
        if (m_onComplete != null) (m_onCompleteTarget != null ? m_onCompleteTarget : gameObject).SendMessage(m_onComplete, m_onCompleteParams, SendMessageOptions.DontRequireReceiver);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, 10f - 20f * t)) / 2f;
            default: return t;
        }
    }

    // Catmull-Rom curve through every point, each segment taking an equal share of t.
    static Vector3 PointOnPath(Vector3[] points, float t)
    {
        int segments = points.Length - 1;
        if (segments < 1) return points[0];
        float u = Mathf.Clamp01(t) * segments;
        int i = Mathf.Min((int)u, segments - 1);
        float s = u - i;
        Vector3 p0 = points[Mathf.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Mathf.Min(i + 2, segments)];
        return 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (s * s) + (3f * p1 - p0 - 3f * p2 + p3) * (s * s * s));
    }
}
