using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// The scoreboard shown after a run: the run's score per category and in total, and the best
/// score for the same challenge and companion. The total counts up when the board is animated;
/// the continue button closes it.
/// </summary>
public class UIScoreDisplay : MonoBehaviour
{
    public enum CloseAction
    {
        Continue,
    }

    public delegate void CloseDelegate(CloseAction a_closeAction);

    [SerializeField] private UILabel m_totalLabel;
    [SerializeField] private UILabel m_highScoreLabel;
    [SerializeField] private GameObject m_highScoreRoot;
    [SerializeField] private GameObject m_newHighScoreRoot;

    /// <summary>
    /// One label per ScoreCategoryEnum value, in the enum's order.
    /// </summary>
    [SerializeField] private UILabel[] m_categoryLabels = new UILabel[0];

    [SerializeField] private UISelectable m_continueButton;
    [SerializeField] private UISelectableGroup m_selectableGroup;
    [SerializeField] private float m_countDuration = 1.5f;

    public event CloseDelegate OnCloseEvent;

    private bool m_allowClose;
    private int m_total;
    private float m_countTime = -1f;

    private void Awake()
    {
        if (m_continueButton != null)
        {
            m_continueButton.SelectAction = OnContinue;
        }
    }

    /// <summary>
    /// Fills the board with a_scores. a_showHighScore shows a_highScore beside it (and marks a new
    /// best when the run beats it); a_allowClose lets the continue button close the board.
    /// </summary>
    public void DisplayScores(ScoreData a_scores, ScoreData a_highScore, bool a_showHighScore, bool a_allowClose)
    {
        m_allowClose = a_allowClose;
        m_total = (a_scores != null) ? ScoreUtils.CalculateTotal(a_scores) : 0;
        m_countTime = -1f;

        for (int i = 0; i < m_categoryLabels.Length; i++)
        {
            if (m_categoryLabels[i] != null)
            {
                m_categoryLabels[i].text = GetCategoryTotal(a_scores, i).ToString();
            }
        }

        SetTotalLabel(m_total);

        int best = (a_highScore != null) ? ScoreUtils.CalculateTotal(a_highScore) : 0;
        if (m_highScoreRoot != null)
        {
            m_highScoreRoot.SetActive(a_showHighScore);
        }
        if (m_highScoreLabel != null)
        {
            m_highScoreLabel.text = best.ToString();
        }
        if (m_newHighScoreRoot != null)
        {
            m_newHighScoreRoot.SetActive(a_showHighScore && m_total >= best && m_total > 0);
        }

        if (m_continueButton != null)
        {
            m_continueButton.gameObject.SetActive(a_allowClose);
        }
    }

    /// <summary>
    /// Counts the total up from zero over the count duration. A board that may close takes the
    /// selection for its continue button, which the caller holds blocked until the board shows.
    /// </summary>
    public void AnimateScoreboard()
    {
        m_countTime = 0f;
        SetTotalLabel(0);

        if (m_allowClose && m_selectableGroup != null)
        {
            UISelection.UnlockGroup(m_selectableGroup);
            UISelection.TrySetGroup(m_selectableGroup);
        }
    }

    private void Close(CloseAction a_closeAction)
    {
        if (!m_allowClose)
        {
            return;
        }

        // Finish the count so the board never closes half-counted.
        if (m_countTime >= 0f)
        {
            m_countTime = -1f;
            SetTotalLabel(m_total);
        }

        if (OnCloseEvent != null)
        {
            OnCloseEvent(a_closeAction);
        }
    }

    private void Update()
    {
        if (m_countTime < 0f)
        {
            return;
        }

        m_countTime += Time.unscaledDeltaTime;
        if (m_countDuration <= 0f || m_countTime >= m_countDuration)
        {
            m_countTime = -1f;
            SetTotalLabel(m_total);
        }
        else
        {
            SetTotalLabel(Mathf.RoundToInt(m_total * (m_countTime / m_countDuration)));
        }
    }

    private void OnContinue(UISelectable a_selectable)
    {
        Close(CloseAction.Continue);
    }

    private void SetTotalLabel(int a_value)
    {
        if (m_totalLabel != null)
        {
            m_totalLabel.text = a_value.ToString();
        }
    }

    private static int GetCategoryTotal(ScoreData a_scores, int a_category)
    {
        if (a_scores == null || a_scores.Scores == null)
        {
            return 0;
        }

        List<ScoreItemData> items;
        if (!a_scores.Scores.TryGetValue(a_category, out items) || items == null)
        {
            return 0;
        }

        int total = 0;
        for (int i = 0; i < items.Count; i++)
        {
            total += items[i].Score;
        }
        return total;
    }
}
