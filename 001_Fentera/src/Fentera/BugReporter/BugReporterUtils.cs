/*
 * Gathers the data attached to each bug report: paths of the log and save files, and a string
 * dictionary. The dictionary describes hardware, Unity runtime, screen, graphics capabilities,
 * quality and game settings, loaded scenes, and any extra entries returned by subscribers of
 * OnAdditionalDataCollectionEvent. Settings objects are flattened by reflection over their public
 * fields into keys of the form TypeName.FieldName. Keys never repeat: the fixed entries use Add,
 * settings fields skip keys already present, and extra entries with a taken key are logged as
 * errors and dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Fentera.Quality;
using Fentera.Settings;
using Fentera.UI;

namespace Fentera.BugReporter
{
    public static class BugReporterUtils
    {
        /// <summary>
        /// Subscribers add game-specific entries to every report, and each returns a dictionary of
        /// extra keys and values.
        /// </summary>
        public static Func<Dictionary<string, string>> OnAdditionalDataCollectionEvent;

        public static string GetLogPath()
        {
            // Prefers the log in persistentDataPath. The fallback in dataPath is returned without
            // checking that it exists.
            string path = Application.persistentDataPath;
            path = Path.Combine(path, "output_log.txt");
            if (File.Exists(path))
            {
                return path;
            }

            path = Application.dataPath;
            path = Path.Combine(path, "output_log.txt");
            return path;
        }

        public static string GetSaveFilePath()
        {
            // Combines the profile name from ProfileUtils with the .profile extension. The file's
            // existence is not checked.
            return Path.Combine(Application.persistentDataPath, ProfileUtils.PlayerProfileName + ".profile");
        }

        public static string TruncateString(string value, int maxLength)
        {
            // Null and empty strings are returned unchanged. Example: ("abcdef", 3) gives "abc"
            // and ("abc", 5) gives "abc". A negative maxLength on a non-empty string makes
            // Substring throw ArgumentOutOfRangeException.
            if (string.IsNullOrEmpty(value)) return value;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        public static Dictionary<string, string> GetUserData()
        {
            Dictionary<string, string> userData = new Dictionary<string, string>();

            {
                // These fixed keys are distinct and are added before any settings field or extra
                // entry, so those cannot replace them.
                userData.Add("Operating System", SystemInfo.operatingSystem.ToString());
                userData.Add("Device Name", SystemInfo.deviceName.ToString());
                userData.Add("Device Type", SystemInfo.deviceType.ToString());
                userData.Add("Device Model", SystemInfo.deviceModel);

                userData.Add("CPU Type", SystemInfo.processorType.ToString());
                userData.Add("CPU Count", SystemInfo.processorCount.ToString());
                // systemMemorySize is in megabytes, and the long literals avoid int overflow.
                // Example: 16384 MB times 1024 times 1024 is 17,179,869,184 bytes, beyond int's
                // maximum of about 2.1 billion.
                userData.Add("System Memory", Utils.GetBytesReadable(SystemInfo.systemMemorySize * 1024L * 1024L));

                userData.Add("Unity Version", Application.unityVersion);
                userData.Add("Debug", Debug.isDebugBuild.ToString());
                userData.Add("Unity Pro", Application.HasProLicense().ToString());
                userData.Add("Genuine", Application.genuine ? "Yes" : "No");
                userData.Add("Genuine Check Available", Application.genuineCheckAvailable ? "Yes" : "No");
                userData.Add("System Language", Application.systemLanguage.ToString());
                userData.Add("Runtime Platform", Application.platform.ToString());

                userData.Add("Resolution", Screen.width + "x" + Screen.height);
                userData.Add("DPI", Screen.dpi.ToString());
                userData.Add("Fullscreen", Screen.fullScreen.ToString());
                userData.Add("Orientation", Screen.orientation.ToString());

                userData.Add("Graphics Device Name", SystemInfo.graphicsDeviceName.ToString());
                userData.Add("Graphics Device Vendor", SystemInfo.graphicsDeviceVendor.ToString());
                userData.Add("Graphics Device Version", SystemInfo.graphicsDeviceVersion.ToString());
                userData.Add("Graphics Device Device ID", SystemInfo.graphicsDeviceID.ToString());
                userData.Add("Graphics Device Vendor ID", SystemInfo.graphicsDeviceVendorID.ToString());
                userData.Add("Graphics Device Memory Size", Utils.GetBytesReadable(SystemInfo.graphicsMemorySize * 1024L * 1024L));
                userData.Add("Graphics Device MultiThreaded", SystemInfo.graphicsMultiThreaded.ToString());
                userData.Add("Graphics Device Shader Level", SystemInfo.graphicsShaderLevel.ToString());
                userData.Add("Max Tex Size", SystemInfo.maxTextureSize.ToString());
                userData.Add("NPOT Support", SystemInfo.npotSupport.ToString());
                userData.Add("3D Textures", SystemInfo.supports3DTextures.ToString());
                userData.Add("Compute Shaders", SystemInfo.supportsComputeShaders.ToString());
                userData.Add("Image Effects", SystemInfo.supportsImageEffects.ToString());
                userData.Add("Instancing", SystemInfo.supportsInstancing.ToString());
                userData.Add("Motion Vectors", SystemInfo.supportsMotionVectors.ToString());
                userData.Add("Cubemaps", SystemInfo.supportsRenderToCubemap.ToString());
                userData.Add("Shadows", SystemInfo.supportsShadows.ToString());
                userData.Add("Sparse Textures", SystemInfo.supportsSparseTextures.ToString());
                userData.Add("System Performance", SystemPerformanceEvaluator.EvalulateSystemPerformance().ToString());
            }

            if (QualitySettingsManager.Instance)
            {
                int qualityLevelIndex = QualitySettingsManager.Instance.CurrentQualityLevelIndex;
                // An index of -1 is reported as Custom, and any other index is looked up in
                // DefaultQualityLevels for its name.
                if (qualityLevelIndex == -1)
                {
                    userData.Add("Graphics Profile", "Custom");
                }
                else
                {
                    userData.Add("Graphics Profile", QualitySettingsManager.Instance.DefaultQualityLevels[qualityLevelIndex].Name);
                }

                // Quality settings are flattened before game settings, so when two objects yield
                // the same key the first value added is kept.
                AddObjectsDataToDictionary(userData, QualitySettingsManager.Instance.GeneralSettings);
                AddObjectsDataToDictionary(userData, QualitySettingsManager.Instance.CameraSettings);
            }

            if(SettingsManager.Instance)
            {
                AddObjectsDataToDictionary(userData, SettingsManager.Instance.GeneralSettings);
                AddObjectsDataToDictionary(userData, SettingsManager.Instance.AudioSettings);
                AddObjectsDataToDictionary(userData, SettingsManager.Instance.ControlSettings);
                AddObjectsDataToDictionary(userData, SettingsManager.Instance.DisplaySettings);
            }

            {
                System.Text.StringBuilder currentScenes = new System.Text.StringBuilder();

                int sceneCount = SceneManager.sceneCount;
                if (sceneCount > 0)
                {
                    for (int i = 0; i < sceneCount; i++)
                    {
                        UnityEngine.SceneManagement.Scene scene = SceneManager.GetSceneAt(i);
                        currentScenes.Append(scene.name);
                        currentScenes.Append(", ");
                    }
                    // Drops the trailing ", " after the last name. Example: scenes Main and UI
                    // give "Main, UI".
                    currentScenes.Length -= 2;
                    userData.Add("Current Scenes", currentScenes.ToString());
                }
                else
                {
                    // With no loaded scenes the entry reads none.
                    userData.Add("Current Scenes", "none");
                }
            }

            if (OnAdditionalDataCollectionEvent != null)
            {
                // GetInvocationList gives each subscriber separately. Calling the Func directly
                // would return only the last subscriber's dictionary.
                Delegate[] delegates = OnAdditionalDataCollectionEvent.GetInvocationList();
                for (int i = 0; i < delegates.Length; i++)
                {
                    if (delegates[i] == null)
                    {
                        continue;
                    }

                    // DynamicInvoke with no arguments matches the parameterless Func, and each
                    // result is merged entry by entry.
                    Dictionary<string, string> additionalData = (Dictionary<string, string>)delegates[i].DynamicInvoke(new object[]{});
                    foreach (KeyValuePair<string, string> entry in additionalData)
                    {
                        // A key that already exists keeps its first value. The clash is logged as
                        // an error and the new entry is skipped.
                        if (userData.ContainsKey(entry.Key) == false)
                        {
                            userData.Add(entry.Key, entry.Value);
                        }
                        else
                        {
                            Debug.LogError("Additional data already contains data with the key: " + entry.Key);
                        }
                    }
                }
            }

            return userData;
        }

        private static void AddObjectsDataToDictionary(Dictionary<string, string> a_dictionary, object a_object)
        {
            Dictionary<string, string> objectDataDictionary = GetDataFromObjectAsStringDictionary(a_object);
            foreach (KeyValuePair<string, string> entry in objectDataDictionary)
            {
                // Unlike extra data, a clashing settings field is skipped without logging.
                if (a_dictionary.ContainsKey(entry.Key) == false)
                {
                    a_dictionary.Add(entry.Key, entry.Value);
                }
            }
        }

        private static Dictionary<string, string> GetDataFromObjectAsStringDictionary(object a_object)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            // GetFields with no arguments returns public fields only, static ones included.
            // Properties are not reported.
            System.Reflection.FieldInfo[] fields = a_object.GetType().GetFields();
            foreach (var fieldInfo in fields)
            {
                // The key is the object's runtime type name plus the field name; for example, a
                // field Volume on a GeneralSettings object gives GeneralSettings.Volume.
                // Convert.ToString turns a null field value into an empty string.
                dictionary.Add(a_object.GetType().Name + "." + fieldInfo.Name, Convert.ToString(fieldInfo.GetValue(a_object)));
            }

            return dictionary;
        }
    }
}
