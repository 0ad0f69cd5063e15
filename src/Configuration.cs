/*
 * Loads key=value settings from a file into a dictionary at construction; later lines and SetValue
 * calls overwrite earlier keys, and TryGetValue converts the stored text to the requested type on
 * each read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TellaDor.Configuration
{
    /// <summary>The product's settings, read from a plain key=value file (lines starting with # are comments).</summary>
    public class Configuration : IConfiguration
    {
        public const string FileName = "Configuration.txt";

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public Configuration(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                int separator = line.IndexOf('=');
                // A line with '=' at position 0 (no key), or whose first non-blank character is #,
                // is skipped; keys and values are trimmed, so 'a = 1' stores 1 under a.
                if (separator > 0 && !line.TrimStart().StartsWith("#"))
                    SetValue(line.Substring(0, separator).Trim(), line.Substring(separator + 1).Trim());
            }
        }

        public void SetValue(string key, string value)
        {
            _values[key] = value;
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            value = default(T);
            if (!_values.TryGetValue(key, out string text))
                return false;
            // Conversion uses the invariant culture; text that cannot be converted throws rather
            // than returning false.
            value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            return true;
        }
    }
}
