using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's 2D layer over the card browser: one price label per card on the browser's page,
/// coloured by whether the player can make the deal, and the menus the shop pushes while browsing
/// and while examining a card.
/// </summary>
public class UIShop : MonoBehaviour
{
    [SerializeField]
    private Menu m_menu;

    [SerializeField]
    private Menu m_examineMenu;

    /// <summary>
    /// One label per slot of the browser page, in page order.
    /// </summary>
    [SerializeField]
    private UILabel[] m_valueLabels = new UILabel[0];

    [SerializeField]
    private Color m_transactableColour = Color.white;

    [SerializeField]
    private Color m_notTransactableColour = Color.red;

    private AltCardBrowser m_browser;

    /// <summary>
    /// Instance control
    /// </summary>
    public static UIShop Instance { get; private set; }

    public Menu Menu
    {
        get { return m_menu; }
    }

    public Menu ExamineMenu
    {
        get { return m_examineMenu; }
    }

    private void Awake()
    {
        Instance = this;
        CleanupValues();
    }

    private void OnDestroy()
    {
        Cleanup();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Follows a_browser: the labels show the prices of its page and are refreshed when it pages.
    /// </summary>
    public void InitValues(AltCardBrowser a_browser)
    {
        DetachBrowser();

        m_browser = a_browser;
        if (m_browser != null)
        {
            m_browser.OnChangePageIndex += UpdateValues;
        }

        UpdateValues();
    }

    /// <summary>
    /// Shows the price of each card on the browser's page with the active shop state (buy or sell).
    /// Labels without a card, or with a card that has no price, are hidden.
    /// </summary>
    public void UpdateValues()
    {
        Shop shop = Encounter.Instance != null ? Encounter.Instance.Shop : null;
        if (m_browser == null || shop == null)
        {
            CleanupValues();
            return;
        }

        List<Card> cards = m_browser.GetPageCards();
        for (int i = 0; i < m_valueLabels.Length; i++)
        {
            UILabel label = m_valueLabels[i];
            if (label == null)
            {
                continue;
            }

            IPurchasable purchasable = i < cards.Count ? cards[i] as IPurchasable : null;
            if (purchasable == null)
            {
                HideLabel(label);
                continue;
            }

            label.text = shop.GetActiveValue(purchasable).ToString();
            label.color = shop.CanTransact(purchasable) ? m_transactableColour : m_notTransactableColour;
            label.enabled = true;
        }
    }

    /// <summary>
    /// Hides every price label; the browser is still followed.
    /// </summary>
    public void CleanupValues()
    {
        for (int i = 0; i < m_valueLabels.Length; i++)
        {
            if (m_valueLabels[i] != null)
            {
                HideLabel(m_valueLabels[i]);
            }
        }
    }

    /// <summary>
    /// Hides the labels and stops following the browser.
    /// </summary>
    public void Cleanup()
    {
        CleanupValues();
        DetachBrowser();
    }

    private void DetachBrowser()
    {
        if (m_browser != null)
        {
            m_browser.OnChangePageIndex -= UpdateValues;
            m_browser = null;
        }
    }

    private static void HideLabel(UILabel a_label)
    {
        a_label.text = string.Empty;
        a_label.enabled = false;
    }
}
