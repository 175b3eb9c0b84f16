/*
 * Loads key-to-text tables from JSON files into one static dictionary and looks strings up in it
 * by key. Load clears the dictionary, reads the English folder, then reads the first existing
 * folder among the culture and its parents, so its entries overwrite the English ones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Pro.Localization
{
    /// <summary>
    /// The program's strings by key, read from &lt;folder&gt;/&lt;culture&gt;/*.json, English first and the culture's own over it.
    /// </summary>
    public static partial class LocalizedStrings
    {
        private const string DefaultCulture = "en";
        private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>();

        public static bool Load(string folder, CultureInfo culture, out string error)
        {
            error = null;
            Strings.Clear();
            try
            {
                LoadCulture(folder, DefaultCulture);
                // For de-AT the loop tries de-AT, then de, and stops at the invariant culture
                // (empty name) or at en, which is already loaded.
                for (var c = culture; c != null && c.Name != string.Empty && c.Name != DefaultCulture; c = c.Parent)
                {
                    if (Directory.Exists(Path.Combine(folder, c.Name)))
                    {
                        LoadCulture(folder, c.Name);
                        break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // A missing English folder or a malformed file ends up here; strings read before
                // the failure stay loaded.
                error = ex.Message;
                Pro.Common.Logging.Log.Error(ex);
                return false;
            }
        }

        /// <summary>The string of the key, formatted with the arguments; the key itself when no string has it.</summary>
        public static string Get(string key, params object[] args)
        {
            var value = Strings.TryGetValue(key, out var text) ? text : key;
            return args == null || args.Length == 0 ? value : string.Format(value, args);
        }

        private static void LoadCulture(string folder, string culture)
        {
            foreach (var file in Directory.GetFiles(Path.Combine(folder, culture), "*.json"))
            {
                var strings = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
                foreach (var pair in strings)
                {
                    Strings[pair.Key] = pair.Value;
                }
            }
        }
    }
}
