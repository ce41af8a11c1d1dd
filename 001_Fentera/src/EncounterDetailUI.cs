using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panel beside an encounter that explains the mini-game or service the encounter offers. It
/// holds one page per detail type; showing a type shows only its page.
/// </summary>
public class EncounterDetailUI : MonoBehaviour
{
    public enum EncounterDetailType
    {
        Chance,
        Dice,
        Wheel,
        Pendulum,
        Shop
    }

    [Serializable]
    public class DetailPage
    {
        public EncounterDetailType Type;
        public GameObject Root;
    }

    [SerializeField]
    private GameObject m_panel;

    [SerializeField]
    private List<DetailPage> m_pages = new List<DetailPage>();

    /// <summary>
    /// Instance control
    /// </summary>
    public static EncounterDetailUI Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        Hide();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Shows the page of a_type, hiding any other; a type without a page shows the panel empty.
    /// </summary>
    public void Show(EncounterDetailType a_type)
    {
        for (int i = 0; i < m_pages.Count; i++)
        {
            DetailPage page = m_pages[i];
            if (page != null && page.Root != null)
            {
                page.Root.SetActive(page.Type == a_type);
            }
        }

        if (m_panel != null)
        {
            m_panel.SetActive(true);
        }
    }

    public void Hide()
    {
        for (int i = 0; i < m_pages.Count; i++)
        {
            DetailPage page = m_pages[i];
            if (page != null && page.Root != null)
            {
                page.Root.SetActive(false);
            }
        }

        if (m_panel != null)
        {
            m_panel.SetActive(false);
        }
    }
}
