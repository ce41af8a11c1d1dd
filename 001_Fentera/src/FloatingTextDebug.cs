/*
 * Variant of FloatingText that places itself through localPosition in a space centred on the
 * screen instead of world space. With ConvertToScreenPosition set, Update reprojects the world
 * point through Camera.main every frame and shifts it so the screen centre is zero. Otherwise
 * Config converts the point once, from the 3D UI camera's viewport into UI-root units centred on
 * the screen. Config also sets the starting scale to Scale and aims non-uniform text between 150
 * and 175 degrees.
 */
using UnityEngine;

public class FloatingTextDebug : FloatingText
{
  public override FloatingText.Configuration Config
  {
    set
    {
      this.m_duration = value.Duration;
      this.m_scale = value.Scale;
      this.m_isUniform = value.IsUniform;
      this.UILabel.color = value.Color;
      if ((Object) this.UILabelShadow != (Object) null)
        this.UILabelShadow.color = value.ShadowColor;
      this.Alpha = 0.0f;
      this.transform.localScale = Vector3.one * this.m_scale;
      // Unlike the base class, uniform velocity here is not multiplied by m_initialSpeed.
      this.m_velocity = !this.m_isUniform ? FloatingTextManager.Instance.GetDirection(value.Category, 150f, 175f) * this.m_initialSpeed : Vector3.up * value.UniformSpeed;
      if (this.m_convertToScreenPosition)
        return;
      // With an activeHeight of 1080 on a 1280x720 screen, num is 1.5 and the size is 1920x1080. A
      // viewport point of (0.75, 0.5), once centred, becomes (0.25, 0), which gives a position of
      // (480, 0).
      float num = (float) UI2D.Instance.UIRoot.activeHeight / (float) Screen.height;
      Vector3 vector3 = new Vector3((float) Screen.width * num, (float) Screen.height * num, 0.0f);
      Vector3 viewport = UI3D.Instance.UICamera.cachedCamera.WorldToViewportPoint(this.m_worldPosition) - Vector3.one * 0.5f;
      this.m_worldPosition = new Vector3(viewport.x * vector3.x, viewport.y * vector3.y, 0.0f);
    }
  }

  public override void Update()
  {
    if ((double) this.m_timer < (double) this.m_duration)
    {
      Vector3 localPosition = this.m_worldPosition;
      if ((Object) Camera.main != (Object) null && this.m_convertToScreenPosition)
      {
        // Screen points have their origin at the bottom-left corner, so subtracting half the
        // screen size moves the origin to the centre.
        localPosition = Camera.main.WorldToScreenPoint(this.m_worldPosition);
        localPosition.x -= (float) Screen.width * 0.5f;
        localPosition.y -= (float) Screen.height * 0.5f;
      }
      this.m_position += this.m_velocity * Time.deltaTime;
      if (!this.m_isUniform)
        this.m_velocity += Vector3.down * this.m_gravity * Time.deltaTime;
      localPosition.x += this.m_position.x;
      localPosition.y += this.m_position.y;
      this.transform.localPosition = localPosition;
      // This pulse runs on m_scaleDuration rather than m_duration, and it only needs a scale above
      // 0.01.
      if ((double) this.m_scale > 0.00999999977648258 && (double) this.m_scaleDuration > 0.0)
      {
        float num1 = this.m_timer / this.m_scaleDuration;
        float num2 = Mathf.Sin(3.14159274f * num1 * num1);
        float num3 = 1f + num2 * (this.m_scale - 1f);
        this.transform.localScale = Vector3.one * num3;
      }
      float a_value = 1f;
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
}
