using System;
using System.Collections.Generic;
using System.IO;

namespace AnalysisLibrary
{
    /// <summary>
    /// A plain INI file: [Section] headers and key=value lines. Section and key names match
    /// without regard to case; lines starting with ';' or '#' are comments.
    /// </summary>
    public class IniFile
    {
        public string Path;

        public IniFile(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Returns the value of key in section, or def when the file, the section or the key is
        /// missing.
        /// </summary>
        public string IniReadValue(string section, string key, string def)
        {
            List<string> lines = ReadLines();
            int idx = FindKey(lines, section, key, out _);
            if (idx < 0)
                return def;
            string line = lines[idx];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Sets key in section to value, creating the file, the section and the key as needed.
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int idx = FindKey(lines, section, key, out int sectionEnd);
            string entry = key + "=" + value;
            if (idx >= 0)
                lines[idx] = entry;
            else if (sectionEnd >= 0)
                lines.Insert(sectionEnd, entry);
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(entry);
            }
            File.WriteAllLines(Path, lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(Path) ? new List<string>(File.ReadAllLines(Path)) : new List<string>();
        }

        /// <summary>
        /// Index of the key's line, or -1. sectionEnd is the index after the section's last entry,
        /// or -1 when the section is missing.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        sectionEnd = i + 1;
                    continue;
                }
                if (!inSection || line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                    continue;
                sectionEnd = i + 1;
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
