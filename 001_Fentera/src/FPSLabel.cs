/*
 * On wake, turns off its required label and disables itself, so the label stays hidden and this
 * component does no per-frame work.
 */
using UnityEngine;

[RequireComponent(typeof (UILabel))]
public class FPSLabel : MonoBehaviour
{
  private float m_accumulatedFPS;
  private int m_framesOfAccumulation;
  private float m_accumulationTimeLeft;
  private float m_updateInterval = 0.25f;
  private UILabel m_label;

  private void Awake()
  {
    this.m_label = this.GetComponent<UILabel>();
    if ((bool) (Object) this.m_label)
      this.m_label.enabled = false;
    this.enabled = false;
  }
}
