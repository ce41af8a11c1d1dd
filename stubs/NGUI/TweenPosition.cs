// Stand-in for NGUI's TweenPosition: tweens the local (or world) position of its transform.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set
        {
            if (worldSpace)
            {
                transform.position = value;
            }
            else
            {
                transform.localPosition = value;
            }
        }
    }

    public void SetStartToCurrentValue()
    {
        from = value;
    }

    public void SetEndToCurrentValue()
    {
        to = value;
    }

    protected override void OnUpdate(float a_factor, bool a_isFinished)
    {
        value = Vector3.Lerp(from, to, a_factor);
    }
}
