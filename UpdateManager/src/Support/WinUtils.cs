using System;
using System.IO;

namespace UpdateManager.Support {
    public static class WinUtils {
        /// <summary>
        /// Reads a value from an INI file as GetPrivateProfileString does: section and key match
        /// whatever their case, the first match wins and the value is trimmed. "" where the file,
        /// the section or the key is missing.
        /// </summary>
        public static string GetIniValueFromFile(string section, string key, string filePath) {
            if (!File.Exists(filePath)) {
                return string.Empty;
            }
            string currentSection = null;
            foreach (string fileLine in File.ReadAllLines(filePath)) {
                string line = fileLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) {
                    currentSection = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int pos = line.IndexOf('=');
                if (pos > 0 && string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, pos).Trim(), key, StringComparison.OrdinalIgnoreCase)) {
                    return line.Substring(pos + 1).Trim();
                }
            }
            return string.Empty;
        }
    }
}
