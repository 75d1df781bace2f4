using System.Collections.Generic;
using System.Linq;

namespace Google2u
{
    /// <summary>One row of a localization table: its text in each language.</summary>
    public class G2URow
    {
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public G2URow(string english)
        {
            texts["en"] = english;
        }

        /// <summary>null for a language the row lacks.</summary>
        public string GetStringData(string language)
        {
            string text;
            return texts.TryGetValue(language, out text) ? text : null;
        }
    }

    /// <summary>A localization table: rows by name, given as name and English text pairs.</summary>
    public class G2UTable
    {
        private readonly Dictionary<string, G2URow> rows = new Dictionary<string, G2URow>();
        public readonly string[] rowNames;
        public readonly List<G2URow> Rows = new List<G2URow>();

        protected G2UTable(params string[] namesAndTexts)
        {
            for (int i = 0; i < namesAndTexts.Length; i += 2)
            {
                G2URow row = new G2URow(namesAndTexts[i + 1]);
                rows[namesAndTexts[i]] = row;
                Rows.Add(row);
            }
            rowNames = rows.Keys.ToArray();
        }

        /// <summary>null for a name the table lacks.</summary>
        public G2URow GetRow(string name)
        {
            G2URow row;
            return rows.TryGetValue(name, out row) ? row : null;
        }
    }
}
