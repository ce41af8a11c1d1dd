/*
 * Turns a numeric player stat into a card that polls the stat each frame and turns each change
 * into a queued Change record with an effect name. Queued changes are shown one at a time as
 * floating text, an effect and a jump animation. The non-generic base holds the card data, icon
 * name, last shown value and update callbacks, while the generic class owns the polling and the
 * queue. InitStat must run first so the last value starts at the current stat rather than the
 * whole value showing as a change.
 */
using Fentera.Data;

using UnityEngine;

public abstract class StatCard : Card
{
    [SerializeField]
    private CardData m_cardData;

    [SerializeField]
    private string m_iconName;

    public delegate void OnStatChangedDelegate(StatCard a_statCard);

    /// <summary>
    /// Fired when the displayed value should refresh: immediately on a refresh or on a change with
    /// no template, otherwise after the change's floating text appears.
    /// </summary>
    public OnStatChangedDelegate OnStatUpdated;

    /// <summary>
    /// Fired just before OnStatUpdated once a change's floating text is created.
    /// </summary>
    public OnStatChangedDelegate OnStatChangeShown;

    /// <summary>
    /// Value already reflected on the card, in whole units after GetStatValue's conversion.
    /// </summary>
    private int m_lastStatValue;

    #region Properties

    public override CardData CardData
    {
        get { return m_cardData; }
        protected set { m_cardData = value; }
    }

    public override CardType CardType
    {
        get { return global::CardType.Stat; }
    }

    public string IconName
    {
        get { return m_iconName; }
    }

    public abstract bool IsStatActive
    {
        get;
    }

    #endregion

    protected int LastStatValue
    {
        get { return m_lastStatValue; }
        set { m_lastStatValue = value; }
    }

    // Methods

    public abstract void InitStat();

    public virtual string GetStatValueString()
    {
        return LastStatValue.ToString();
    }
}


public abstract class StatCard<T> : StatCard
{
    protected class Change
    {
        /// <summary>
        /// Real time when queued; changes queued at the same time may merge.
        /// </summary>
        public float Time;
        public int Diff;
        public string Text;
        public string Effect;
        public FloatingText.Category Category;
    }

    /// <summary>
    /// Minimum seconds between two shown changes.
    /// </summary>
    private const float ShowChangeInterval = 1f;
    private float m_lastChangeTime;

    public abstract IStat<T> Stat { get; }

    #region Properties

    public override bool IsStatActive
    {
        get { return Stat.Active; }
    }

    #endregion

    [SerializeField]
    private float m_statTextDelay = 0.7f;

    private System.Collections.Generic.List<Change> m_changes = new System.Collections.Generic.List<Change>();

    // Methods

    public override void InitStat()
    {
        LastStatValue = GetStatValue(Stat);

        RefreshStatCard();
    }

    protected virtual void Update()
    {
        var statValue = GetStatValue(Stat);

        // Diff is measured against the last seen value, e.g. 10 to 7 gives -3; a null change from
        // a missing template goes straight to OnStatUpdated.
        if (LastStatValue != statValue)
        {
            var diff = statValue - LastStatValue;
            LastStatValue = statValue;

            var change = GetChange(diff);
            ShowStatUpdate(change);
        }

        ProcessChanges();
    }

    protected void ProcessChanges()
    {
        if (m_changes.Count > 0)
        {
            // At most one change is shown per second; further ones wait in order.
            if (Time.time - m_lastChangeTime > ShowChangeInterval)
            {
                var change = m_changes[0];
                m_changes.RemoveAt(0);

                ShowChange(change);
            }
        }
    }

    public void RefreshStatCard()
    {
        ShowStatUpdate(null);
    }

    protected virtual void ShowStatUpdate(Change a_change)
    {
        if (a_change != null)
        {
            AddChange(a_change);
        }
        else if (OnStatUpdated != null)
        {
            OnStatUpdated(this);
        }
    }

    protected virtual Change GetChange(int a_diff)
    {
        if (CardTemplate == null)
        {
            return null;
        }

        var change = new Change();
        change.Diff = a_diff;
        // Zero or negative diffs use the lose effect.
        change.Effect = a_diff <= 0 ? GetLoseEffect(a_diff) : GetGainEffect(a_diff);

        return change;
    }

    public abstract int GetStatValue(IStat<T> a_stat);

    protected virtual string GetGainEffect(int a_diff)
    {
        return string.Empty;
    }

    protected virtual string GetLoseEffect(int a_diff)
    {
        return string.Empty;
    }

    #region Private Methods

    private void AddChange(Change a_change)
    {
        a_change.Time = Game.RealTime;

        // Walks back only over changes queued at this same time; a same-signed one absorbs the new
        // diff, e.g. -3 then -2 become one -5, while -3 then +4 stay separate.
        for (var i = m_changes.Count - 1; i >= 0; i--)
        {
            var change = m_changes[i];
            if (change.Time != a_change.Time)
            {
                break;
            }

            var changeDiff = change.Diff;
            if (changeDiff > 0 && a_change.Diff > 0 || changeDiff < 0 && a_change.Diff < 0)
            {
                change.Diff += a_change.Diff;
                return;
            }
        }

        m_changes.Add(a_change);
    }

    private void ShowChange(Change a_change)
    {
        // While events are silent nothing is shown and the interval clock is not restarted, so the
        // next queued change can go out on the next frame.
        if (Fentera.EventManager.Silent)
        {
            if (OnStatUpdated != null)
            {
                OnStatUpdated(this);
            }

            return;
        }

        m_lastChangeTime = Time.time;

        StartCoroutine(DisplayTextChange(a_change));

        if (!string.IsNullOrEmpty(a_change.Effect))
        {
            TriggerEffect(a_change.Effect);
        }

        if (CardTemplate)
        {
            CardTemplate.TriggerAnimation(CardTemplate.Animation.Jump);
        }
    }

    private System.Collections.IEnumerator DisplayTextChange(Change a_change)
    {

        yield return new WaitForSeconds(m_statTextDelay);

        // The card may have lost its template during the delay.
        if (m_cardTemplate == null)
        {
            yield break;
        }

        var pos = m_cardTemplate.AnimatedProp.Model.FindAttachNode("stat").transform.position;
        var text = FloatingTextManager.Instance.Create(a_change.Category, pos, false);
        if (text)
        {
            // Negative values carry their own minus sign, e.g. 5 shows "+5" and -3 shows "-3"; a
            // null Text concatenates as empty.
            var sign = a_change.Diff <= 0 ? string.Empty : "+";
            text.Text = a_change.Text + sign + a_change.Diff;

            if (OnStatChangeShown != null)
            {
                OnStatChangeShown(this);
            }

            if (OnStatUpdated != null)
            {
                OnStatUpdated(this);
            }
        }
    }

    #endregion
}
