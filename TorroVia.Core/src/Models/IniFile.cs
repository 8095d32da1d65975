using System;
using System.Collections.Generic;
using System.IO;

namespace TorroVia.Core.Models
{
    /// <summary>
    /// An ini file such as Gecko's profiles.ini, read when constructed: [Section] lines, key=value
    /// lines, ';' and '#' comments. Section and key names ignore case.
    /// </summary>
    public sealed class IniFile
    {
        public Dictionary<string, Dictionary<string, string>> Sections { get; } = new(StringComparer.OrdinalIgnoreCase);

        public IniFile(string path)
        {
            Dictionary<string, string> section = null;
            foreach (var rawLine in File.ReadAllLines(path))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    if (!Sections.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        Sections[name] = section;
                    }
                    continue;
                }

                var separator = line.IndexOf('=');
                if (section != null && separator > 0)
                {
                    section[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }

        /// <summary>Null when the section or the key is missing.</summary>
        public string this[string section, string key] =>
            Sections.TryGetValue(section, out var values) && values.TryGetValue(key, out var value) ? value : null;
    }
}
