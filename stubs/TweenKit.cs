// Stand-in for the UI tween kit: TweenRotation, TweenColor and its unscaled RealTime.
using UnityEngine;

public static class RealTime
{
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

/// <summary>Moves its factor from 0 to 1 (forward) or back (reverse) over duration, in real time.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor;
    int direction;

    public void PlayForward() { direction = 1; }
    public void PlayReverse() { direction = -1; }

    void Update()
    {
        if (direction == 0) return;
        tweenFactor = Mathf.Clamp01(tweenFactor + direction * RealTime.deltaTime / duration);
        if (tweenFactor == 0f || tweenFactor == 1f) direction = 0;
        OnUpdate(tweenFactor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localEulerAngles = Vector3.Lerp(from, to, factor); }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    public Color value = Color.white;

    protected override void OnUpdate(float factor) { value = Color.Lerp(from, to, factor); }
}
