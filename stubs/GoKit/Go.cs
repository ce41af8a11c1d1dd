// Stand-in for GoKit's Go: the hidden component whose Update advances every running tween by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
    private static Go s_instance;
    private readonly List<GoTween> m_tweens = new List<GoTween>();
    private readonly List<GoTween> m_frameTweens = new List<GoTween>();

    public static GoTween to(object a_target, float a_duration, GoTweenConfig a_config)
    {
        GoTween tween = new GoTween(a_target, a_duration, a_config);
        if (s_instance == null)
        {
            GameObject host = new GameObject("GoKit");
            DontDestroyOnLoad(host);
            s_instance = host.AddComponent<Go>();
        }
        s_instance.m_tweens.Add(tween);
        return tween;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        m_frameTweens.Clear();
        m_frameTweens.AddRange(m_tweens);
        foreach (GoTween tween in m_frameTweens)
        {
            if (tween.state == GoTweenState.Running && tween.isTargetDestroyed)
            {
                tween.destroy();
            }
            tween.update(deltaTime);
        }
        m_tweens.RemoveAll(a_tween => a_tween.state == GoTweenState.Destroyed || (a_tween.state == GoTweenState.Complete && a_tween.autoRemoveOnComplete));
    }
}
