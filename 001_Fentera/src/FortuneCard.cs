/*
 * Represents a gain or pain card that runs a Fortune when activated and is then discarded.
 * Activation shows the card in CardZoom and takes one of two paths. With activate-on-arrival set,
 * the fortune executes as soon as the zoom arrives and a second zoom waits for confirmation;
 * otherwise the fortune runs only after the player confirms the first zoom. Both paths finish
 * through EndActivate, then discard the card and report it to the caller. A static list of
 * conditions shared by every fortune card can veto activation, and static helpers turn an
 * operation and its value into the wording and percentage used in fortune descriptions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Fentera.Data;

public class FortuneCard : Card, IPurchasable
{
    [SerializeField]
    private CardData m_cardData;
    [SerializeField]
    private StringLink m_title;
    [SerializeField]
    private FortuneType m_type;
    [SerializeField]
    private Fortune m_fortune;
    [SerializeField]
    private VariableString m_subTitle;
    [SerializeField]
    private string m_category;
    [SerializeField]
    private int m_value;
    /// <summary>
    /// When set, OnActivate runs the fortune as soon as the zoom arrives instead of waiting for a
    /// confirm.
    /// </summary>
    [SerializeField]
    private bool m_activateOnArrival;
    /// <summary>
    /// A non-default value appends a suffix to the built-in sting name; see Sting.
    /// </summary>
    [SerializeField]
    private StingType m_sting;

    public delegate bool ActivateConditionHandler(FortuneCard a_fortuneCard);

    public enum FortuneType
    {
        Gain,
        Pain
    }

    public enum StingType
    {
        Default,
        Huge
    }

    private float m_timeStarted;
    /// <summary>
    /// Shared by every FortuneCard instance; each handler must return true for any fortune card to
    /// activate, and the setter replaces the whole list for all cards.
    /// </summary>
    private static List<ActivateConditionHandler> m_activateConditions = new List<ActivateConditionHandler>();

    // Properties -------------------------------------------------------
    public static List<ActivateConditionHandler> ActivateConditions
    {
        get
        {
            return m_activateConditions;
        }
        set
        {
            m_activateConditions = value;
        }
    }

    public override CardData CardData
    {
        get { return m_cardData; }
        protected set { m_cardData = value; }
    }

    public override CardType CardType
    {
        get { return (Type == FortuneType.Gain ? CardType.Gain : CardType.Pain); }
    }

    public FortuneType Type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    public VariableString SubTitle
    {
        get { return m_subTitle; }
        set { m_subTitle = value; }
    }

    public string Category
    {
        get { return m_category; }
        set { m_category = value; }
    }

    public Fortune Fortune
    {
        get { return m_fortune; }
    }

    protected override string Sting
    {
        get
        {
            string sting = base.Sting;
            // A base sting is returned unchanged; only the built-in name gets the suffix. Example:
            // a pain card with StingType.Huge yields sting_pain_huge, and with Default just
            // sting_pain.
            if (String.IsNullOrEmpty(sting))
            {
                switch (Type)
                {
                    case FortuneType.Gain:
                        sting = "sting_gain";
                        break;
                    case FortuneType.Pain:
                        sting = "sting_pain";
                        break;
                }

                if (m_sting != StingType.Default)
                {
                    sting += "_" + m_sting.ToString().ToLower();
                }
            }

            return sting;
        }
    }

    public override IStringLibraryReader SimpleTypeDesc
    {
        get
        {
            switch (Type)
            {
                case FortuneType.Gain: return FortuneStringLibrary.Instance.Gain;
                case FortuneType.Pain: return FortuneStringLibrary.Instance.Pain;
                default: throw new ArgumentOutOfRangeException();
            }
        }
    }

    public override object[] DetailedTypeDescParams
    {
        get
        {   
            // With a fortune task, two parameters are built: the task's type description read from
            // this card's string library, then the gain or pain label from the fortune library.
            // Without a task the base parameters are used.
            IFortuneTask task = m_fortune != null ? m_fortune.GetIFortuneTask() : null;
            if (task != null)
            {
                return new object[]
                {
                    new StringReaderParam(task.GetTypeDescription(), StringLibrary), 
                    new StringReaderParam(SimpleTypeDesc, FortuneStringLibrary.Instance)
                };
            }

            return base.DetailedTypeDescParams;
        }
    }

	public override IEnumerable<Keyword> Keywords
	{
		get
		{
			foreach (Keyword keyword in base.Keywords)
			{
				yield return keyword;
			}

			// The fortune's keywords follow the card's own, with no removal of repeats.
			if (Fortune != null)
			{
				foreach (Keyword keyword in Fortune.Keywords)
				{
					yield return keyword;
				}
			}
		}
	}

    public override bool CanActivate
    {
        get
        {
            // Conditions run in list order, and the first false result stops the check before the
            // base rule is consulted.
            for (Int32 i = 0; i < ActivateConditions.Count; ++i)
            {
                var condition = ActivateConditions[i];
                if (!condition(this))
                {
                    return false;
                }
            }

            return base.CanActivate;
        }
    }

    // Static getters ----------------------------------------------------------
    public static bool IsGainCard(Card a_card)
    {
        return a_card is FortuneCard && (a_card as FortuneCard).Type == FortuneType.Gain;
    }

    public static bool IsPainCard(Card a_card)
    {
        return a_card is FortuneCard && (a_card as FortuneCard).Type == FortuneType.Pain;
    }

    public static IStringLibraryReader GetOperationString(ParadoxNotion.OperationMethod a_operationMethod, float a_value)
    {
        var stringLibrary = FortuneStringLibrary.Instance;
        // Ratio operations pick their wording from the value: multiplying by less than one reads
        // as a subtraction and dividing by less than one as an addition. Example: Multiply 0.8
        // gives OperationSubtractRatio, and Divide 0.5 gives OperationAddRatio.
        switch (a_operationMethod)
        {
            case ParadoxNotion.OperationMethod.Add:
                return stringLibrary.OperationAdd;
            case ParadoxNotion.OperationMethod.Subtract:
                return stringLibrary.OperationSubtract;

            case ParadoxNotion.OperationMethod.Multiply:
                if (a_value < 1.0f)
                {
                    return stringLibrary.OperationSubtractRatio;
                }
                return stringLibrary.OperationAddRatio;

            case ParadoxNotion.OperationMethod.Divide:
                if (a_value < 1.0f)
                {
                    return stringLibrary.OperationAddRatio;
                }
                return stringLibrary.OperationSubtractRatio;


            default:
                throw new ArgumentOutOfRangeException("a_operationMethod", a_operationMethod, null);
        }
    }

    public static object[] GetDescriptionParams(ParadoxNotion.OperationMethod a_operationMethod, float a_value, IStringLibraryReader a_category, StringLibrary a_stringLib)
    {
        // Add and Subtract pass the value through unchanged; Multiply and Divide turn it into a
        // floored whole-number percentage difference from one.
        object[] descriptionParams = new object[2];

        object value = a_value;
        if (a_operationMethod == ParadoxNotion.OperationMethod.Multiply)
        {
            // Example: Multiply 0.75 gives 100 - 75 = 25, and Multiply 1.5 gives 150 - 100 = 50,
            // so a Multiply result is never negative and its direction comes from
            // GetOperationString.
            if (a_value < 1)
            {
                value = Mathf.FloorToInt(1 * 100 - a_value * 100);
            }
            else
            {
                value = Mathf.FloorToInt(a_value * 100 - 1 * 100);
            }
        }
        else if (a_operationMethod == ParadoxNotion.OperationMethod.Divide)
        {
            // Divide uses the reverse subtraction of Multiply: 0.5 gives 50 - 100 = -50, and 2
            // gives 100 - 200 = -100.
            if (a_value < 1)
            {
                value = Mathf.FloorToInt(a_value * 100 - 1 * 100);
            }
            else
            {
                value = Mathf.FloorToInt(1 * 100 - a_value * 100);
            }
        }

        descriptionParams[0] = value;
        // The category is paired with the library it should be read from.
        descriptionParams[1] = new StringReaderParam(a_category, a_stringLib);
        return descriptionParams;
    }

    // Methods -------------------------------------------------
    public override bool IsSubtypeEqual(Card a_card)
    {
        // Two fortune cards are the same subtype when they share the gain or pain type and their
        // fortune tasks return equal type descriptions. Both cards must have a Fortune with a
        // task, since neither is checked here.
        FortuneCard fortuneCard = a_card as FortuneCard;
        if (fortuneCard == null)
        {
            return false;
        }

        if (fortuneCard.Type != Type)
        {
            return false;
        }

        IFortuneTask fortuneTask = fortuneCard.Fortune.GetIFortuneTask();
        IFortuneTask thisFortuneTask = Fortune.GetIFortuneTask();

        return fortuneTask.GetTypeDescription() == thisFortuneTask.GetTypeDescription();
    }

    protected override string GetCacheTitle()
    {
        // The cached title follows the same fallback chain as GetFortuneTitle, resolved against
        // this card's string library.
        return GetFortuneTitle().GetValue(StringLibrary);
    }


    /// <summary>
    /// Created once and shared by every fortune card; it discards whatever card it is given.
    /// </summary>
    static Action<Card> cAutoActivate;
    public override void LoadoutActivate()
    {
        // Loadout activation skips the zoom and runs the fortune only when CanActivate holds;
        // otherwise nothing happens.
        if (CanActivate)
        {
            if (cAutoActivate == null)
            {
                cAutoActivate = (c) =>
                {
                    Card.Discard(c);
                };
            }

            ActivateFortune(this, cAutoActivate);
        }
    }

    protected override void OnActivate(Action<Card> a_callback)
    {
        CardZoom.ZoomData data = new CardZoom.ZoomData
        {
            Card = this,
            EventType = typeof(Fentera.CardEventAddCardToEncounter),
            Sting = Sting
        };

        if (m_activateOnArrival)
        {
            // Arrival path: the fortune runs as soon as the zoom lands, and confirmation comes
            // afterwards in PostZoomEnter.
            data.OnZoomArrived = delegate(CardZoom.ZoomData zoomData)
            {
                OnZoomActivate(zoomData != null ? zoomData.Card as FortuneCard : null, a_callback);
            };
        }
        else
        {
            data.ConfirmAction = delegate(Card c)
            {
                OnConfirmActivate(c as FortuneCard, a_callback);
            };

            // Common cards confirm on a timer, set to 1.5 instead of the default when the card's
            // key data holds 1 under that key; other rarities wait for a Continue button.
            if (Rarity == CardRarity.Common)
            {
                data.ConfirmTime = CardZoom.DefaultConfirmTime;
                if (CardData.KeyData.GetInt("TwitchGift") == 1)
                {
                    data.ConfirmTime = 1.5f;
                }
            }
            else
            {
                data.ConfirmText = UIStrings.Instance.Continue;
            }
        }

        UI3D.Instance.CardZoom.Zoom(data);
    }

    void OnZoomActivate(FortuneCard a_card, Action<Card> a_callback)
    {
        // Selection on this card is blocked before the fortune runs. The follow-up zoom opens once
        // execution finishes, or at once when the card cannot activate or has no fortune.
        UISelection.BlockSelection(Selectable);

        if (a_card != null && a_card.CanActivate && m_fortune != null)
        {
            m_fortune.Execute(() =>
            {
                PostZoomEnter(a_card, a_callback);
            });
        }
        else
        {
            PostZoomEnter(a_card, a_callback);
        }
    }
    void PostZoomEnter(FortuneCard a_card, Action<Card> a_callback)
    {
        // Shows the card a second time, now with no event type, and applies the same rarity timing
        // rule as OnActivate; with no card, activation ends without a discard.
        if (a_card != null)
        {
            CardZoom.ZoomData data = new CardZoom.ZoomData
            {
                Card = a_card,

                ConfirmAction = delegate(Card c)
                {
                    OnZoomEnterConfirm(c as FortuneCard, a_callback);
                }
            };

            if (Rarity == CardRarity.Common)
            {
                data.ConfirmTime = CardZoom.DefaultConfirmTime;
                if (CardData.KeyData.GetInt("TwitchGift") == 1)
                {
                    data.ConfirmTime = 1.5f;
                }
            }
            else
            {
                data.ConfirmText = UIStrings.Instance.Continue;
            }

            UI3D.Instance.CardZoom.Zoom(data);
        }
        else
        {
            EndActivate(a_callback);
        }
    }

    void OnZoomEnterConfirm(FortuneCard a_card, Action<Card> a_callback)
    {
        // The second confirmation only completes the activation, since the fortune already ran on
        // arrival.
        if (a_card != null)
        {
            UISelection.BlockSelection(a_card.Selectable);
            OnActivateComplete(a_card, a_callback);
        }
        else
        {
            EndActivate(a_callback);
        }
    }

    void OnConfirmActivate(FortuneCard a_card, Action<Card> a_callback)
    {
        // A null card ends activation without a discard. A card that cannot activate, or has no
        // fortune, is still completed and discarded without executing.
        if (a_card == null)
        {
            EndActivate(a_callback);
            return;
        }

        UISelection.BlockSelection(a_card.Selectable);

        if (a_card.CanActivate && m_fortune != null)
        {
            ActivateFortune(a_card, a_callback);
        }
        else
        {
            OnActivateComplete(a_card, a_callback);
        }
    }

    void ActivateFortune(FortuneCard a_card, Action<Card> a_callback)
    {
        // Also reached from LoadoutActivate, which has no fortune check, so a missing fortune
        // completes immediately.
        if (m_fortune == null)
        {
            OnActivateComplete(a_card, a_callback);
            return;
        }

        m_fortune.Execute(() =>
        {
            OnActivateComplete(a_card, a_callback);
        });
    }

    void OnActivateComplete(FortuneCard a_card, Action<Card> a_callback)
    {
        // The discard waits until EndActivate calls back, so the base activation finishes before
        // the card is discarded.
        EndActivate((c) =>
        {
            DiscardAfterActivate(a_card, a_callback);
        });
    }

    void DiscardAfterActivate(FortuneCard a_card, Action<Card> a_callback)
    {
        Discard(a_card);

        if (a_callback != null)
        {
            // The caller's callback receives this card, not a_card.
            a_callback(this);
        }
    }

    // IPurchasable ------------------------------------------------------------
    public IStringLibraryReader GetFortuneTitle()
    {
        // Fallback order when no keyed title is set: first the fortune task's title for this gain
        // or pain type, then the equipment gain title if the card has the Equipment keyword,
        // otherwise the unkeyed Title itself, which may be null.
        if (Title == null || !Title.HasKey)
        {
            Fortune fortune = Fortune;
            if (fortune != null)
            {
                IFortuneTask fortuneTask = fortune.GetIFortuneTask();
                if (fortuneTask != null)
                {
                    return fortuneTask.GetTitle(Type, FortuneStringLibrary.Instance);
                }
            }

            foreach (Keyword keyword in Keywords)
            {
                if (keyword == Keyword.Equipment)
                {
                    return FortuneStringLibrary.Instance.EquipmentGain;
                }
            }
        }

        return Title;
    }

    public IStringLibraryReader GetSubtitle()
    {
        // Ignores m_subTitle and returns only the gain or pain label; any other type throws.
        var stringLibrary = FortuneStringLibrary.Instance;
        switch (Type)
        {
            case FortuneType.Gain:
                return stringLibrary.Gain;
            case FortuneType.Pain:
                return stringLibrary.Pain;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public Stat<int> Stat
    {
        // Fortune purchases are priced in the player's gold.
        get { return Player.Instance.Gold; }
    }

    public int Value
    {
        get { return m_value; }
    }
}
