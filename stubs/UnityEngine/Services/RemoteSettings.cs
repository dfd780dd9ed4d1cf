// Stand-in for Unity's UnityEngine.RemoteSettings: the values come from a local JSON settings file when the host names one; Updated is raised once a run, on the frame after the first handler subscribes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        /// <summary>
        /// Path of a JSON object of key → value (numbers, strings) standing for the server's settings,
        /// read when the settings are fetched; null (the default) means no remote values, so every Get
        /// returns its default.
        /// </summary>
        public static string SettingsFile;

        static readonly Dictionary<string, JsonElement> s_Values = new Dictionary<string, JsonElement>();
        static UpdatedEventHandler s_Updated;

        /// <summary>
        /// The first subscription of a run queues the fetch: on a later engine frame the file is read
        /// and Updated is raised once.
        /// </summary>
        public static event UpdatedEventHandler Updated
        {
            add
            {
                s_Updated += value;
                ServicesRunner runner = ServicesRunner.Instance;
                if (!runner.RemoteSettingsRequested)
                {
                    runner.RemoteSettingsRequested = true;
                    runner.Later(Fetch);
                }
            }
            remove { s_Updated -= value; }
        }

        static void Fetch()
        {
            s_Values.Clear();
            if (!string.IsNullOrEmpty(SettingsFile))
            {
                if (File.Exists(SettingsFile))
                {
                    using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(SettingsFile)))
                    {
                        foreach (JsonProperty property in document.RootElement.EnumerateObject())
                        {
                            s_Values[property.Name] = property.Value.Clone();
                        }
                    }
                }
                else
                {
                    Console.WriteLine("[RemoteSettings] settings file not found: " + SettingsFile);
                }
            }
            Console.WriteLine("[RemoteSettings] updated with " + s_Values.Count + " remote values");
            if (s_Updated != null)
            {
                s_Updated();
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            JsonElement value;
            int result;
            return s_Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number
                && value.TryGetInt32(out result) ? result : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement value;
            float result;
            return s_Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number
                && value.TryGetSingle(out result) ? result : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            JsonElement value;
            return s_Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.String
                ? value.GetString() : defaultValue;
        }
    }
}
