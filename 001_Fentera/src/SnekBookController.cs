/*
 * Shows one page material on a book mesh. The page index is static, so every instance shares it.
 * The first UpdateBook call picks a random start page, and NextPage advances the index and
 * refreshes every enabled book through a static delegate.
 */
using System;
using UnityEngine;

public class SnekBookController : MonoBehaviour
{
    [SerializeField]
    private Material[] m_pageMaterials;

    [SerializeField]
    private MeshRenderer m_meshRenderer;

    // Fields
    private static int m_materialIndex = -1;

    private static Action UpdateBookRequired;

    // Methods
    public static void NextPage()
    {
        // Before any book has chosen a start, NextPage does not advance; the subscribers then pick
        // the random start.
        if (m_materialIndex != -1)
        {
            m_materialIndex++;
        }

        if (UpdateBookRequired != null)
        {
            UpdateBookRequired();
        }
    }

    private void OnEnable()
    {
        SnekBookController.UpdateBookRequired += new Action(UpdateBook);
        UpdateBook();
    }

    private void OnDisable()
    {
        // A new Action with the same target and method compares equal, so this removes the handler
        // added in OnEnable.
        SnekBookController.UpdateBookRequired -= new Action(UpdateBook);
    }

    [ContextMenu("NextPage")]
    private void TestPage()
    {
        NextPage();
    }

    private void UpdateBook()
    {
        if (m_materialIndex == -1)
        {
            m_materialIndex = UnityEngine.Random.Range(0, (int)m_pageMaterials.Length);
        }

        // Wraps past the last page back to 0; for example, with 4 materials, index 4 becomes 0.
        if (m_materialIndex > m_pageMaterials.Length - 1)
        {
            m_materialIndex = 0;
        }

        m_meshRenderer.material = m_pageMaterials[m_materialIndex];
    }
}
