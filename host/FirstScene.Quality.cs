// The first scene's graphics quality: the quality settings manager on the Game object, with the default levels the
// debug settings window offers (a low and a high one; the high one matches the settings' own defaults and is the first
// run's level).
using Fentera.Quality;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateQuality(GameObject a_root, GameObject a_states)
    {
        var low = new QualityLevel { Name = "Low" };
        low.GeneralSettings.ShadowDistance = 50.0f;
        low.GeneralSettings.HighDetailObjects = false;
        low.CameraSettings.DepthOfField = false;
        var high = new QualityLevel { Name = "High" };

        QualitySettingsManager quality = a_root.AddComponent<QualitySettingsManager>();
        Set(quality, "m_defaultQualityLevels", new[] { low, high });
        Set(quality, "m_defaultQualityLevelIndex", 1);
    }
}
