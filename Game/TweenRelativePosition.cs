using UnityEngine;

public class TweenRelativePosition : UITweener
{
    public Vector3 delta;
    Transform mTrans;
    Vector3 from;
    Vector3 to;
    bool initialized;

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
    public Vector3 position { get { return cachedTransform.localPosition; } set { cachedTransform.localPosition = value; } }

    void Init()
    {
        initialized = true;
        from = position;
        to = from + delta;
    }

    override protected void OnUpdate(float factor, bool isFinished)
    {
        // Start and end are fixed on the first update after Begin, so Begin's delta applies but
        // later delta changes don't.
        if (!initialized)
            Init();

        // From 0 with delta 10, factor 0.25 gives 2.5.
        cachedTransform.localPosition = from * (1f - factor) + to * factor;
    }

    /// <summary>
    /// Tween the object's position.
    /// </summary>

    static public TweenRelativePosition Begin(GameObject go, float duration, Vector3 translation)
    {
        TweenRelativePosition comp = UITweener.Begin<TweenRelativePosition>(go, duration);
        comp.delta = translation;
        comp.initialized = false;

        // Non-positive duration jumps to the end and stops.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
