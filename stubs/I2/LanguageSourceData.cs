// Stand-in for I2.Loc.LanguageSourceData (I2 Localization plug-in): a set of languages, terms and assets.
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    public class LanguageSourceData
    {
        public List<UnityEngine.Object> Assets = new List<UnityEngine.Object>();

        internal List<LanguageData> mLanguages = new List<LanguageData>();
        internal List<TermData> mTerms = new List<TermData>();
        private Dictionary<string, TermData> mDictionary = new Dictionary<string, TermData>(StringComparer.Ordinal);

        public TermData AddTerm(string NewTerm, eTermType termType = eTermType.Text, bool SaveSourceOnChange = true)
        {
            TermData data = GetTermData(NewTerm);
            if (data == null)
            {
                data = new TermData { Term = NewTerm, TermType = termType, Languages = new string[mLanguages.Count] };
                mTerms.Add(data);
                mDictionary[NewTerm] = data;
            }
            return data;
        }

        /// <summary>
        /// allowCategoryMistmatch is ignored in this stub, so only the exact full term is found;
        /// the plug-in, when it is true, also accepts a single term whose key matches under a
        /// different category.
        /// </summary>
        public TermData GetTermData(string term, bool allowCategoryMistmatch = false)
        {
            if (string.IsNullOrEmpty(term))
            {
                return null;
            }
            TermData data;
            mDictionary.TryGetValue(term, out data);
            return data;
        }

        /// <summary>
        /// Category is ignored in this stub, which lists every term in the order it was added; the
        /// plug-in lists only the terms of the given category when one is passed.
        /// </summary>
        public List<string> GetTermsList(string Category = null)
        {
            List<string> terms = new List<string>(mTerms.Count);
            foreach (TermData term in mTerms)
            {
                terms.Add(term.Term);
            }
            return terms;
        }

        public void AddAsset(UnityEngine.Object Obj)
        {
            if (!Assets.Contains(Obj))
            {
                Assets.Add(Obj);
            }
        }

        /// <summary>
        /// Reads a sheet whose first row is "Key[,Type][,Desc],Language [code],...". Each further row is a term (prefixed
        /// with "Category/" when a category is given) and its text in each language; an empty cell leaves no translation.
        /// Returns an empty string, or the error.
        /// </summary>
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace, char Separator = ',')
        {
            List<string[]> csv = LocalizationReader.ReadCSV(CSVstring ?? string.Empty, Separator);
            if (csv.Count == 0 || csv[0].Length < 2 || !string.Equals(csv[0][0].Trim(), "Key", StringComparison.OrdinalIgnoreCase))
            {
                return "Bad Spreadsheet Format.\nFirst columns should be 'Key', 'Type' and 'Desc'";
            }
            if (UpdateMode == eSpreadsheetUpdateMode.Replace)
            {
                mLanguages.Clear();
                mTerms.Clear();
                mDictionary.Clear();
            }

            string[] header = csv[0];
            int typeColumn = -1;
            int firstLanguageColumn = 1;
            for (int i = 1; i < header.Length && i < 3; i++)
            {
                string name = header[i].Trim();
                if (name == "Type")
                {
                    typeColumn = i;
                    firstLanguageColumn = i + 1;
                }
                else if (name == "Desc" || name == "Description")
                {
                    firstLanguageColumn = i + 1;
                }
            }

            int[] languageIndices = new int[Math.Max(header.Length - firstLanguageColumn, 0)];
            for (int i = 0; i < languageIndices.Length; i++)
            {
                languageIndices[i] = AddLanguageFromHeader(header[i + firstLanguageColumn]);
            }
            foreach (TermData term in mTerms)
            {
                if (term.Languages.Length < mLanguages.Count)
                {
                    Array.Resize(ref term.Languages, mLanguages.Count);
                }
            }

            for (int r = 1; r < csv.Count; r++)
            {
                string[] row = csv[r];
                string key = row[0].Trim();
                if (key.Length == 0)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(Category))
                {
                    key = Category + "/" + key;
                }
                TermData data = AddTerm(key);
                if (typeColumn > 0 && typeColumn < row.Length)
                {
                    eTermType type;
                    data.TermType = Enum.TryParse(row[typeColumn].Trim(), true, out type) ? type : eTermType.Text;
                }
                for (int i = 0; i < languageIndices.Length && i + firstLanguageColumn < row.Length; i++)
                {
                    string value = row[i + firstLanguageColumn];
                    if (languageIndices[i] >= 0 && value.Length > 0)
                    {
                        data.Languages[languageIndices[i]] = value;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// "English [en-US]" gives the language English with code en-US; a name without brackets has no code.
        /// </summary>
        private int AddLanguageFromHeader(string header)
        {
            string name = header.Trim();
            string code = string.Empty;
            int open = name.LastIndexOf('[');
            if (open >= 0 && name.EndsWith("]"))
            {
                code = name.Substring(open + 1, name.Length - open - 2).Trim();
                name = name.Substring(0, open).Trim();
            }
            if (name.Length == 0)
            {
                return -1;
            }
            int index = code.Length > 0 ? GetLanguageIndexFromCode(code, true) : GetLanguageIndex(name);
            if (index < 0)
            {
                mLanguages.Add(new LanguageData { Name = name, Code = code });
                index = mLanguages.Count - 1;
            }
            return index;
        }

        internal int GetLanguageIndex(string language)
        {
            for (int i = 0; i < mLanguages.Count; i++)
            {
                if (mLanguages[i].Name == language)
                {
                    return i;
                }
            }
            return -1;
        }

        internal int GetLanguageIndexFromCode(string code, bool exactMatch)
        {
            for (int i = 0; i < mLanguages.Count; i++)
            {
                if (string.Equals(mLanguages[i].Code, code, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            if (!exactMatch && code != null && code.Length >= 2)
            {
                for (int i = 0; i < mLanguages.Count; i++)
                {
                    string other = mLanguages[i].Code;
                    if (other != null && other.Length >= 2 && string.Compare(other, 0, code, 0, 2, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The term's text in the language, falling back to its first language that has one. False when this source
        /// lacks the term or the language, or the term has no text at all.
        /// </summary>
        internal bool TryGetTranslation(string term, string language, out string translation)
        {
            translation = null;
            int index = GetLanguageIndex(language);
            TermData data = GetTermData(term);
            if (index < 0 || data == null)
            {
                return false;
            }
            if (index < data.Languages.Length)
            {
                translation = data.Languages[index];
            }
            for (int i = 0; string.IsNullOrEmpty(translation) && i < data.Languages.Length; i++)
            {
                translation = data.Languages[i];
            }
            if (string.IsNullOrEmpty(translation))
            {
                translation = null;
                return false;
            }
            return true;
        }
    }
}
