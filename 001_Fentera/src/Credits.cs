/*
 * Fills each credits list once using the profile's good-ending flag. It resets the scroll view and
 * anchors each time the credits are shown again, and passes the clipping panel to every list each
 * frame.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    [SerializeField]
	private CreditsList[] m_creditsLists;

    [SerializeField]
    private CreditsList m_ksCreditsPrefab;

    [SerializeField]
    private int m_ksListLimit = 0;

	[SerializeField]
	private UIPanel m_clippingPanel;

	private bool m_initialised;

	private void Start()
	{
        // Stays 0 when no profile or key data is loaded; CreditsList only treats exactly 1 as the
        // good ending.
        int m_hasGoodEnding = 0;

        if (ProfileManager.Instance.Profile != null && ProfileManager.Instance.Profile.KeyData != null)
        {
            m_hasGoodEnding = ProfileManager.Instance.Profile.KeyData.GetInt("BossBattle_GoodEnding", 0);
        }

        foreach (CreditsList list in m_creditsLists)
        {
            list.Init(m_hasGoodEnding);
        }

        m_initialised = true;
	}

    private void OnEnable()
    {
        // Unity calls OnEnable before Start on first activation, so this only runs on later shows,
        // after the lists have text.
        if (m_initialised)
        {
            // Reset the scroll position to the top of the scrollview
            CreditsControls creditsControls = GetComponent<CreditsControls>();

            if (creditsControls != null)
            {
                creditsControls.ResetScrollView();
            }

            // anchor refresh hack fix
            foreach (CreditsList list in m_creditsLists)
            {
                list.RefreshAnchors();
            }

            // Reset again after the anchors move, so the view starts at the top of the
            // repositioned content.
            if (creditsControls != null)
            {
                creditsControls.ResetScrollView();
            }
        }
    }

	private void Update()
	{
        foreach (CreditsList list in m_creditsLists)
        {
            list.UpdateVisibility(m_clippingPanel);
        }
	}
}
