/*
 * Totals run scores and keeps one top score per challenge and companion pair in the profile's
 * TopScores list. TrySetHighScore reads the stored entry through GetHighScore, which adds the new
 * score when the pair has none. SetHighScore then replaces the entry only when the new total is
 * higher.
 */
using System.Collections.Generic;
using Fentera.Data;

public static class ScoreUtils
{
  public const string GENERIC_POINTS = "generic";

  public static int CalculateTotal(ScoreData a_scoreData)
  {
    int totalPoints = 0;
    // Scores maps a level key to its items, and every item across all levels is summed.
    foreach (KeyValuePair<int, List<ScoreItemData>> level in a_scoreData.Scores)
    {
      foreach (ScoreItemData scoreItem in level.Value)
      {
        totalPoints += scoreItem.Score;
      }
    }

    return totalPoints;
  }

  public static bool TrySetHighScore(ProfileData a_profile, ScoreData a_scoreData)
  {
    int totalPoints = CalculateTotal(a_scoreData);
    ScoreData currentData = GetHighScore(a_profile, a_scoreData);
    int currentTotalPoints = CalculateTotal(currentData);
    // For a pair with no stored entry, GetHighScore has just stored this same data. The totals are
    // then equal, so the result is false even though the score is now saved.
    if (totalPoints > currentTotalPoints)
    {
      SetHighScore(a_profile, a_scoreData);
      return true;
    }

    return false;
  }

  public static void SetHighScore(ProfileData a_profile, ScoreData a_scoreData)
  {
    // Replaces only the first matching entry; when nothing matches, nothing is added.
    for (int i = 0; i < a_profile.TopScores.Count; ++i)
    {
      ScoreData data = a_profile.TopScores[i];
      if (data.ChallengeCard == a_scoreData.ChallengeCard && data.CompanionCard == a_scoreData.CompanionCard)
      {
        a_profile.TopScores[i] = a_scoreData;
        return;
      }
    }
  }

  public static ScoreData GetHighScore(ProfileData a_profile, ScoreData a_scoreData)
  {
    ScoreData data = null;
    if (!TryGetScore(a_scoreData.ChallengeCard, a_scoreData.CompanionCard, a_profile.TopScores, out data))
    {
      a_profile.TopScores.Add(a_scoreData);
      data = a_scoreData;
    }

    return data;
  }

  public static bool TryGetScore(string a_challenge, string a_companion, List<ScoreData> a_data, out ScoreData a_returnScore)
  {
    a_returnScore = null;
    foreach (ScoreData data in a_data)
    {
      // Both the challenge and companion strings must match, and the first match wins.
      if (data.ChallengeCard == a_challenge && data.CompanionCard == a_companion)
      {
        a_returnScore = data;
        return true;
      }
    }

    return false;
  }
}
