using UnityEngine;

/// <summary>
/// An enemy's health bar, with the fill of the enemy's protection (armour) over it when it has one.
/// </summary>
public class EnemyHealthBar : HealthBar
{
    [SerializeField]
    private UISprite m_protectionFill;

    private Protection m_protection;

    protected override void Update()
    {
        base.Update();

        if (m_protectionFill != null)
        {
            m_protectionFill.fillAmount = m_protection != null && Destroyable != null && !Destroyable.IsDead ? m_protection.HealthRatio : 0.0f;
        }
    }

    public override void Init(Destroyable a_destroyable, bool a_putNameOnLabel = true)
    {
        base.Init(a_destroyable, a_putNameOnLabel);

        m_protection = a_destroyable != null ? a_destroyable.GetComponent<Protection>() : null;
        if (m_protectionFill != null)
        {
            m_protectionFill.gameObject.SetActive(m_protection != null);
        }
    }
}
