/*
 * Shows spoken lines as timed subtitles for an audio clip. Show reads the localised string. Text
 * starting with "[s" carries explicit start and end times and is timed against the audio source's
 * playback position. Plain text is broken into chunks by SplitText, and its durations are shared
 * out over the clip length. Listeners are told through OnShow, OnHide and OnUpdateText;
 * m_currentSubtitle holds the visible text, and starting a new run stops the previous coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class Subtitle : MonoBehaviour
{
	public delegate void Delegate();

	public delegate void StringDelegate(string a_string);

	public Delegate OnShow;

	public Delegate OnHide;

	public StringDelegate OnUpdateText;

	private Coroutine m_processSubtitles;

	private string m_currentSubtitle = string.Empty;

	/// <summary>
	/// Splits after sentence-ending punctuation that is followed by whitespace and an uppercase
	/// letter. The whitespace is dropped and the punctuation stays with the earlier sentence.
	/// </summary>
	private static readonly Regex s_defaultSentenceSplitter = new Regex("(?<=[.?!;。？！；])\\s+(?=\\p{Lu})");

	/// <summary>
	/// Splits straight after the punctuation, with no whitespace or capital needed.
	/// </summary>
	private static readonly Regex s_chineseSentenceSplitter = new Regex("(?<=[.?!;。？！；])");

	/// <summary>
	/// Splits after ¶, commas and semicolons, and keeps the mark on the left part.
	/// </summary>
	private static readonly Regex s_sentencePartSplitter = new Regex("(?<=[¶,;，])");

	public bool SubtitleInProgress => !string.IsNullOrEmpty(m_currentSubtitle);

	public void Hide()
	{
		if (m_processSubtitles != null)
		{
			StopCoroutine(m_processSubtitles);
			m_processSubtitles = null;
		}
		m_currentSubtitle = string.Empty;
		if (OnHide != null)
		{
			OnHide();
		}
	}

	public void Show(IStringLibraryReader a_reader, StringLibrary a_lib, AudioSource a_audioSource)
	{
		if (m_processSubtitles != null)
		{
			StopCoroutine(m_processSubtitles);
			m_processSubtitles = null;
		}
		string value = a_reader.GetValue(a_lib);
		if (value.StartsWith("[s"))
		{
			// Each tag [s<start>e<end>] is followed by text up to the next '['. For
			// "[s1.5e3]Hi[s4e6]Bye", the lines are Hi and Bye, with starts 1.5 and 4 and ends 3
			// and 6. An empty or unparsable number stays 0.
			Regex regex = new Regex("\\[s(\\d*\\.?\\d*)e(\\d*\\.?\\d*)\\]([^[]*)", RegexOptions.Singleline);
			MatchCollection matchCollection = regex.Matches(value);
			string[] array = new string[matchCollection.Count];
			float[] array2 = new float[matchCollection.Count];
			float[] array3 = new float[matchCollection.Count];
			for (int i = 0; i < matchCollection.Count; i++)
			{
				Match match = matchCollection[i];
				if (match.Success)
				{
					float.TryParse(match.Groups[1].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out array2[i]);
					array[i] = match.Groups[3].Value;
					float.TryParse(match.Groups[2].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out array3[i]);
				}
			}
			m_processSubtitles = StartCoroutine(ProcessSubtitlesPreSplit(array, array2, array3, a_audioSource));
		}
		else
		{
			List<string> a_subtitles = SplitText(value, LanguageManager.Instance.CurrentLanguage);
			m_processSubtitles = StartCoroutine(ProcessSubtitles(a_subtitles, a_audioSource.clip.length));
		}
	}

	public void UpdateText()
	{
		if (OnUpdateText != null)
		{
			OnUpdateText(m_currentSubtitle);
		}
	}

	/// <summary>
	/// Times are positions in the clip. For each line it waits until the source's time reaches the
	/// start, shows the line, then waits until the end and hides it. If the start has already
	/// passed, the line shows at once; if the end has passed, the hide is skipped. The loop stops
	/// if the audio source is destroyed.
	/// </summary>
	private IEnumerator ProcessSubtitlesPreSplit(string[] a_lines, float[] a_startTimes, float[] a_endTimes, AudioSource a_audioSource)
	{
		int lineIndex = 0;
		while (lineIndex < a_lines.Length && a_audioSource != null)
		{
			float startWaitTime = a_startTimes[lineIndex] - a_audioSource.time;
			if (startWaitTime > 0f)
			{
				if (OnHide != null)
				{
					OnHide();
				}
				m_currentSubtitle = string.Empty;
				yield return new WaitForSeconds(startWaitTime);
			}
			m_currentSubtitle = a_lines[lineIndex];
			if (OnShow != null)
			{
				OnShow();
			}
			UpdateText();
			if (a_audioSource == null)
			{
				break;
			}
			float endWaitTime = a_endTimes[lineIndex] - a_audioSource.time;
			if (endWaitTime > 0f)
			{
				yield return new WaitForSeconds(endWaitTime);
				if (OnHide != null)
				{
					OnHide();
				}
				m_currentSubtitle = string.Empty;
			}
			lineIndex++;
		}
		if (OnHide != null)
		{
			OnHide();
		}
	}

	/// <summary>
	/// Each chunk gets a weight: 0.32 per character for ja, 0.3 for zh, otherwise 0.43 per
	/// whitespace-separated word. The weights are scaled to sum to the clip length. For example,
	/// 3-word and 1-word chunks score 1.29 and 0.43; with an 8.6 s clip the scale is 5, giving 6.45
	/// s and 2.15 s.
	/// </summary>
	private IEnumerator ProcessSubtitles(List<string> a_subtitles, float a_clipLength)
	{
		if (OnShow != null)
		{
			OnShow();
		}
		List<float> subtitleLengths = new List<float>();
		float totalSubtitleLength = 0f;
		foreach (string item in a_subtitles)
		{
			int num = 0;
			float num2;
			switch (LanguageManager.Instance.CurrentLanguage)
			{
			case "ja":
				num = item.Length;
				num2 = 0.32f;
				break;
			case "zh":
				num = item.Length;
				num2 = 0.3f;
				break;
			default:
				if (!string.IsNullOrEmpty(item))
				{
					num = item.Split(new char[0]).Length;
				}
				num2 = 0.43f;
				break;
			}
			float num3 = (float)num * num2;
			subtitleLengths.Add(num3);
			totalSubtitleLength += num3;
		}
		// If every chunk scores zero, the scale is infinite or NaN, each time becomes NaN, no wait
		// happens and Hide runs at once.
		float subtitleLengthScale = a_clipLength / totalSubtitleLength;
		for (int i = 0; i < a_subtitles.Count; i++)
		{
			string text = a_subtitles[i];
			float time = subtitleLengths[i] * subtitleLengthScale;
			m_currentSubtitle = text;
			UpdateText();
			if (time > 0f)
			{
				yield return new WaitForSeconds(time);
			}
		}
		Hide();
	}

	/// <summary>
	/// Packs text into entries of at most two lines joined by a newline. Whole sentences are tried
	/// first. A sentence that does not fit is split at commas, semicolons and ¶, and a part still
	/// too long is cut into pieces of about 34 characters at a space or ¶. Lines stay under 45
	/// characters and a pair under 68, unless a piece is forced in.
	/// </summary>
	public static List<string> SplitText(string a_loc, string a_languageCode = "en")
	{
		List<string> list = new List<string>();
		StringBuilder line = new StringBuilder();
		string[] lines = new string[2];
		int num = 0;
		Regex obj;
		bool addSpace = true;
		switch (a_languageCode)
		{
		default:
			obj = s_defaultSentenceSplitter;
			break;
		case "zh":
			obj = s_chineseSentenceSplitter;
			addSpace = false;
			break;
		}
		string[] array = obj.Split(a_loc);
		foreach (string text in array)
		{
			if (AddLine(text, 45, 68, ref line, ref num, list, ref lines, forceAdd: false, addSpace))
			{
				continue;
			}
			if (line.Length > 0)
			{
				Flush(ref line, ref num, list, ref lines);
			}
			string[] array2 = s_sentencePartSplitter.Split(text);
			foreach (string text2 in array2)
			{
				if (AddLine(text2, 45, 68, ref line, ref num, list, ref lines, forceAdd: false, addSpace: false))
				{
					continue;
				}
				int num2 = 0;
				while (num2 < text2.Length)
				{
					int num3 = text2.Length - num2;
					// Pieces aim at equal size. With 80 characters left there are 3 pieces, so it
					// searches back up to 26 characters from 26 ahead for a space or ¶. If none is
					// found, or one is found only at index 0, the rest goes in as one piece.
					int num4 = Mathf.CeilToInt((float)num3 / 34f);
					string text3;
					if (num4 > 1)
					{
						int num5 = num3 / num4;
						int num6 = text2.LastIndexOf(' ', num2 + num5, num5);
						int num7 = text2.LastIndexOf('¶', num2 + num5, num5);
						int num8 = Mathf.Max(num6, num7);
						text3 = ((num8 <= 0) ? text2.Substring(num2) : text2.Substring(num2, num8 - num2));
						num2 = ((num8 <= 0) ? text2.Length : num8);
					}
					else
					{
						text3 = text2.Substring(num2);
						num2 = text2.Length;
					}
					AddLine(text3, 45, 68, ref line, ref num, list, ref lines, forceAdd: true, addSpace: false);
				}
			}
		}
		Flush(ref line, ref num, list, ref lines);
		return list;
	}

	/// <summary>
	/// Appends to the current line while it stays under lineCharacterLength and, if one line is
	/// already stored, the pair stays under maxPairCharacters. For example, "Hello there." plus
	/// "How are you?" makes 24 characters, joined with a space. Otherwise, if forced or if the
	/// sentence fits alone, the current line is stored (a full pair is emitted first) and a new
	/// line starts with the sentence. Returning false tells the caller to split finer.
	/// </summary>
	public static bool AddLine(string sentence, int lineCharacterLength, int maxPairCharacters, ref StringBuilder line, ref int lineIndex, List<string> splitText, ref string[] lines, bool forceAdd, bool addSpace)
	{
		sentence = sentence.Replace("¶", string.Empty);
		int num = line.Length;
		if (lineIndex == 1)
		{
			num += lines[0].Length;
		}
		if (line.Length + sentence.Length < lineCharacterLength && num + sentence.Length < maxPairCharacters)
		{
			if (addSpace && line.Length != 0)
			{
				line.Append(' ');
			}
			line.Append(sentence);
			return true;
		}
		if (forceAdd || (sentence.Length < lineCharacterLength && num + sentence.Length < maxPairCharacters))
		{
			if (lineIndex == 2)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(lines[0] + "\n");
				stringBuilder.Append(lines[1]);
				splitText.Add(stringBuilder.ToString());
				lineIndex = 0;
			}
			string text = line.ToString().Trim();
			if (!string.IsNullOrEmpty(text))
			{
				lines[lineIndex++] = text;
			}
			line = new StringBuilder(sentence);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Emits what remains: a stored pair followed by the current line alone, one stored line paired
	/// with the current line, or just the current line. The state is then reset.
	/// </summary>
	public static void Flush(ref StringBuilder line, ref int lineIndex, List<string> splitText, ref string[] lines)
	{
		if (lineIndex == 2)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(lines[0] + "\n");
			stringBuilder.Append(lines[1]);
			splitText.Add(stringBuilder.ToString());
			splitText.Add(line.ToString().Trim());
		}
		else if (lineIndex == 1)
		{
			StringBuilder stringBuilder2 = new StringBuilder();
			stringBuilder2.Append(lines[0] + "\n");
			stringBuilder2.Append(line.ToString().Trim());
			splitText.Add(stringBuilder2.ToString());
		}
		else
		{
			splitText.Add(line.ToString().Trim());
		}
		line = new StringBuilder();
		lineIndex = 0;
	}
}
