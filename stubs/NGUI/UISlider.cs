// Stand-in for NGUI's UISlider: a progress bar that arrow keys step left and right.
using UnityEngine;

public class UISlider : UIProgressBar
{
    protected virtual void OnKey(KeyCode a_key)
    {
        if (!enabled)
        {
            return;
        }
        float step = numberOfSteps > 1 ? 1f / (numberOfSteps - 1) : 0.125f;
        if (a_key == KeyCode.LeftArrow || a_key == KeyCode.DownArrow)
        {
            value = m_value - step;
        }
        else if (a_key == KeyCode.RightArrow || a_key == KeyCode.UpArrow)
        {
            value = m_value + step;
        }
    }
}
