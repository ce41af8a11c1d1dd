/*
 * Splits a variable string into a row of labels in a table. Plain text runs use one prefab, and
 * each {key} placeholder, replaced by its pair value, uses the variable prefab. When Set is called
 * again with the same string object, it reuses the existing labels, rewriting their text and
 * adding or destroying labels to match the new count. A different string object rebuilds every
 * label. After layout, m_widget is anchored from the first label to the last label so it spans the
 * row, or loses its anchors when there are no labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIVariableStringSplitter : MonoBehaviour
{
	[SerializeField]
	private UITable m_table;

	[SerializeField]
	private UILabel m_labelPrefab;

	[SerializeField]
	private UILabel m_variableLabelPrefab;

	[SerializeField]
	private UIWidget m_widget;

	private VariableString m_variableString;

	private List<SplitLabel> m_splitLabels = new List<SplitLabel>();

	public List<SplitLabel> SplitLabels
	{
		get
		{
			return m_splitLabels;
		}
	}

	public void Set(VariableString a_variableString, StringLibrary a_stringLibrary)
	{
		// A new string destroys every existing label, so the loop below creates all of them fresh.
		if (a_variableString != m_variableString)
		{
			for (int i = m_splitLabels.Count - 1; i >= 0; --i)
			{
				DestroyImmediate(m_splitLabels[i].Label.gameObject);
			}
			m_splitLabels.Clear();
			m_table.Reposition();

			m_variableString = a_variableString;
		}

		List<Substring> substrings = GetSubstrings(m_variableString, a_stringLibrary);

		for (int i = 0; i < substrings.Count; ++i)
		{
			Substring substring = substrings[i];

			// New labels are added here; surplus labels from an earlier call with more substrings
			// are removed after this loop.
			if (i >= m_splitLabels.Count)
			{
				// The prefab is chosen only when a label is created, so a reused label keeps its
				// original prefab even if the substring at that index changed kind.
				UILabel prefab = substring.PairContainer == null ? m_labelPrefab : m_variableLabelPrefab;
				UILabel label = ObjectUtils.Instantiate(prefab, m_table.transform, true);
				label.name = substring.String;

				m_splitLabels.Add(new SplitLabel(label, substring.PairContainer));
			}

			SplitLabel splitLabel = m_splitLabels[i];
			splitLabel.Label.text = substring.String;
		}

		// Counts down so that RemoveAt never shifts an index the loop has yet to visit.
		for (int i = m_splitLabels.Count - 1; i >= substrings.Count; --i)
		{
			DestroyImmediate(m_splitLabels[i].Label.gameObject);
			m_splitLabels.RemoveAt(i);
		}

		m_table.Reposition();

		if (m_splitLabels.Count > 0)
		{
			m_widget.leftAnchor = new UIRect.AnchorPoint();
			m_widget.leftAnchor.Set(m_splitLabels[0].Label.transform, 0f, 0f);

			m_widget.rightAnchor = new UIRect.AnchorPoint();
			UILabel lastLabel = m_splitLabels[m_splitLabels.Count - 1].Label;
			m_widget.rightAnchor.Set(lastLabel.transform, 0f, lastLabel.width);
		}
		else
		{
			m_widget.leftAnchor = null;
			m_widget.rightAnchor = null;
		}

		m_widget.ResetAndUpdateAnchors();
	}

	/// <summary>
	/// Scans the unprocessed text one character at a time: a '{' ends the current plain run, and a
	/// '}' ends the run and turns it into a variable substring. For "Deal {dmg} now" this yields
	/// "Deal ", the value of dmg, and " now". A '}' closes any non-empty run, even one that did not
	/// start with '{'.
	/// </summary>
	private List<Substring> GetSubstrings(VariableString a_variableString, StringLibrary a_stringLibrary)
	{
		List<Substring> result = new List<Substring>();

		string unprocessed = a_variableString.GetValueUnprocessed(a_stringLibrary);
		Substring nextSubstring = new Substring();
		for (int i = 0; i < unprocessed.Length; ++i)
		{
			char c = unprocessed[i];

			if (!string.IsNullOrEmpty(nextSubstring.String))
			{
				if (c == '{')
				{
					result.Add(nextSubstring);

					nextSubstring = new Substring();
				}

				nextSubstring.String += c;

				if (c == '}')
				{
					// Strips the first and last characters, so "{dmg}" gives the key "dmg".
					string pairKey = nextSubstring.String.Substring(1, nextSubstring.String.Length - 2);
					// An unmatched key gives a null container, so that piece is later laid out
					// with the plain label prefab.
					VariableString.PairContainer pairContainer = a_variableString.PairContainers.FirstOrDefault(p => p.Pair.Key == pairKey);
					nextSubstring.String = VariableString.GetPairContainerValue(pairContainer, a_stringLibrary);
					nextSubstring.PairContainer = pairContainer;
					result.Add(nextSubstring);

					nextSubstring = new Substring();
				}
			}
			else
			{
				nextSubstring.String += c;
			}
		}

		// Text after the last '}', including an unclosed "{...", becomes a final plain substring.
		if (!string.IsNullOrEmpty(nextSubstring.String))
		{
			result.Add(nextSubstring);
		}

		return result;
	}

	private class Substring
	{
		public VariableString.PairContainer PairContainer;
		public string String = string.Empty;
	}

	public class SplitLabel
	{
		public UILabel Label;
		public VariableString.PairContainer PairContainer;

		public SplitLabel(UILabel a_label, VariableString.PairContainer a_pairContainer)
		{
			Label = a_label;
			PairContainer = a_pairContainer;
		}
	}
}
