// Stand-in for I2.Loc.LocalizationReader (I2 Localization plug-in): reads and splits CSV text.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public class LocalizationReader
    {
        public static string ReadCSVfile(string Path, Encoding encoding)
        {
            string text = File.ReadAllText(Path, encoding);
            return text.Replace("\r\n", "\n").Replace("\r", "\n");
        }

        /// <summary>
        /// Splits CSV text into rows of cells: quoted cells may hold the separator, new lines and "" for a quote.
        /// </summary>
        internal static List<string[]> ReadCSV(string text, char separator)
        {
            List<string[]> rows = new List<string[]>();
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            cell.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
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
                else if (c == separator)
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    rows.Add(row.ToArray());
                    row.Clear();
                }
                else if (c != '\r')
                {
                    cell.Append(c);
                }
            }
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row.ToArray());
            }
            return rows;
        }
    }
}
