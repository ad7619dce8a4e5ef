// Stand-in for I2 Localization (I2.Loc): English terms read from the game's Resources/I2Languages.csv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        // The term's English text, or null when the term is unknown.
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
        {
            // The RTL arguments are ignored, and only the English column is read, whatever the
            // current language, which I2 would translate to; the file is read once, on first use,
            // and a missing file leaves every term unknown.
            if (terms == null)
            {
                terms = Load(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"));
            }
            string value;
            return Term != null && terms.TryGetValue(Term, out value) ? value : null;
        }

        // CSV `Key,English` with a header line; values may be quoted, with "" for a quote.
        static Dictionary<string, string> Load(string path)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return result;
            }
            string data = File.ReadAllText(path);
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            bool header = true;
            for (int i = 0; i <= data.Length; i++)
            {
                char c = i < data.Length ? data[i] : '\n';
                if (quoted)
                {
                    if (c == '"' && i + 1 < data.Length && data[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    if (!header && row.Count >= 2 && row[0].Length > 0)
                    {
                        result[row[0]] = row[1];
                    }
                    header = false;
                    row.Clear();
                }
                else if (c != '\r')
                {
                    cell.Append(c);
                }
            }
            return result;
        }
    }
}
