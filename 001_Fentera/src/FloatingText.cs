/*
 * Animates one pooled text popup. Each frame it moves an offset by a velocity, adds that offset to
 * a base position, applies a sine scale pulse and fades the panel alpha in and out. When its
 * duration runs out, it hands itself back to FloatingTextManager. The manager calls Reset, sets
 * WorldPosition and ConvertToScreenPosition, then sets Config last, because the uniform case in
 * Config converts m_worldPosition in place.
 */
using System;
using UnityEngine;

public class FloatingText : MonoBehaviour
{
  [SerializeField]
  protected UIPanel m_uiPanel;
  [SerializeField]
  protected UILabel m_uiLabel;
  [SerializeField]
  protected UILabel m_uiLabelShadow;
  [SerializeField]
  protected float m_fadeIn = 0.05f;
  [SerializeField]
  protected float m_fadeOut = 0.15f;
  [SerializeField]
  protected float m_initialSpeed = 1f;
  [SerializeField]
  protected float m_gravity = 10f;
  [SerializeField]
  protected float m_baseAlpha = 0.8f;
  [SerializeField]
  protected float m_uniformSpeed = 0.5f;
  protected Vector3 m_worldPosition;
  protected Vector3 m_velocity;
  protected Vector3 m_position;
  protected float m_timer;
  protected float m_duration;
  protected float m_scaleDuration;
  protected float m_scale;
  protected bool m_isUniform;
  /// <summary>
  /// Not read in this class; FloatingTextDebug reads it.
  /// </summary>
  protected bool m_convertToScreenPosition;

  public Vector3 WorldPosition
  {
    set
    {
      this.m_worldPosition = value;
    }
  }

  public bool ConvertToScreenPosition
  {
    set
    {
      this.m_convertToScreenPosition = value;
    }
  }

  public string Text
  {
    set
    {
      this.UILabel.text = value;
      if (!((UnityEngine.Object) this.UILabelShadow != (UnityEngine.Object) null))
        return;
      this.UILabelShadow.text = value;
    }
  }

  public virtual FloatingText.Configuration Config
  {
    set
    {
      this.m_duration = value.Duration;
      this.m_scaleDuration = value.ScaleDuration;
      this.m_scale = value.Scale;
      this.m_isUniform = value.IsUniform;
      this.UILabel.color = value.Color;
      if ((UnityEngine.Object) this.UILabelShadow != (UnityEngine.Object) null)
        this.UILabelShadow.color = value.ShadowColor;
      // Starting at zero alpha keeps the text invisible until its first Update.
      this.Alpha = 0.0f;
      // Non-uniform text launches along the manager's alternating direction; uniform text rises
      // straight up at UniformSpeed, which defaults to 120. Either way the result is multiplied by
      // m_initialSpeed.
      this.m_velocity = (!this.m_isUniform ? FloatingTextManager.Instance.GetDirection(value.Category) : Vector3.up * value.UniformSpeed) * this.m_initialSpeed;
      if (!this.m_isUniform)
        return;
      // Uniform text converts its 3D point to the 2D UI camera once, so it stays put on screen.
      // Non-uniform text redoes this conversion every Update and so follows the 3D point.
      Vector3 viewportPoint = UI3D.Instance.UICamera.cachedCamera.WorldToScreenPoint(this.m_worldPosition);
      this.m_worldPosition = UI2D.Instance.UICamera.cachedCamera.ScreenToWorldPoint(viewportPoint);
    }
  }

  protected UIPanel UIPanel
  {
    get
    {
      return this.m_uiPanel;
    }
  }

  protected UILabel UILabel
  {
    get
    {
      return this.m_uiLabel;
    }
  }

  protected UILabel UILabelShadow
  {
    get
    {
      return this.m_uiLabelShadow;
    }
  }

  protected float Alpha
  {
    set
    {
      // The value is scaled by the base alpha, so 0.5 becomes 0.4 with the default of 0.8.
      this.m_uiPanel.alpha = value * this.m_baseAlpha;
    }
  }

  public virtual void Update()
  {
    if ((double) this.m_timer < (double) this.m_duration)
    {
      Vector3 position = this.m_worldPosition;
      this.m_position += this.m_velocity * Time.deltaTime;
      if (!this.m_isUniform)
      {
        // Only non-uniform text falls; its velocity loses gravity times deltaTime each frame.
        this.m_velocity += Vector3.down * this.m_gravity * Time.deltaTime;
        Vector3 viewportPoint = UI3D.Instance.UICamera.cachedCamera.WorldToScreenPoint(this.m_worldPosition);
        position = UI2D.Instance.UICamera.cachedCamera.ScreenToWorldPoint(viewportPoint);
      }
      // Only the offset's x and y are added, so z comes from the base position.
      position.x += this.m_position.x;
      position.y += this.m_position.y;
      this.transform.position = position;
      // The pulse uses m_duration: t = timer / duration and size = 1 + sin(pi * t * t) * (scale -
      // 1). With a scale of 2, the size is 1 at t = 0, 2 at t of about 0.707 and back to 1 at t =
      // 1.
      if ((double) this.m_scale > 1.0 && (double) this.m_duration > 0.0)
      {
        float num1 = this.m_timer / this.m_duration;
        float num2 = Mathf.Sin(3.14159274f * num1 * num1);
        float num3 = 1f + num2 * (this.m_scale - 1f);
        this.transform.localScale = Vector3.one * num3;
      }
      float a_value = 1f;
      // With fadeIn 0.05, fadeOut 0.15 and duration 1, alpha is 0.5 at time 0.025, 1 in the middle
      // and 0.667 at time 0.9. A zero duration skips this branch entirely, since 0 < 0 fails and
      // the text is returned on its first Update.
      if ((double) this.m_duration > 0.0)
      {
        if ((double) this.m_fadeIn > 0.0 && (double) this.m_timer < (double) this.m_fadeIn)
          a_value = this.m_timer / this.m_fadeIn;
        else if ((double) this.m_fadeOut > 0.0 && (double) this.m_timer > (double) this.m_duration - (double) this.m_fadeOut)
          a_value = (this.m_duration - this.m_timer) / this.m_fadeOut;
      }
      this.Alpha = a_value;
    }
    else
      FloatingTextManager.Instance.Destroy(this);
    this.m_timer += Time.deltaTime;
  }

  /// <summary>
  /// The manager calls this before reuse so Config starts from zero timer, offset and velocity.
  /// </summary>
  public void Reset()
  {
    this.m_timer = 0.0f;
    this.m_position = Vector3.zero;
    this.m_velocity = Vector3.zero;
    this.m_isUniform = false;
  }

  [Serializable]
  public class Configuration
  {
    public FloatingText.Category Category;
    public Color Color;
    public Color ShadowColor;
    public float Duration;
    public float ScaleDuration;
    public float Scale;
    public bool IsUniform;
    public float UniformSpeed = 120f;
  }

  /// <summary>
  /// Value order matters: the manager indexes its config array by these values, and it treats
  /// PlayerDamage (3) and everything after it as player-side when alternating directions.
  /// </summary>
  public enum Category
  {
    EnemyDamage,
    EnemyCritical,
    EnemyHeal,
    PlayerDamage,
    PlayerCritical,
    PlayerHeal,
    Warning,
    HealthStat,
    FoodStat,
    GoldStat,
    IronOreStat,
    FameStat,
    EnemyShielded,
  }
}
