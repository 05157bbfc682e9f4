using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// The password words. A module takes one word and gets letter choices for each spinner such
    /// that no other word of the list can be spelled with them.
    /// </summary>
    public class PasswordRuleSet : AbstractRuleSet
    {
        public static readonly int NUM_OPTIONS_PER_SPINNER = 6;

        protected static readonly int MAX_ATTEMPTS = 100;

        public List<string> WordTerms;

        public PasswordRuleSet(List<string> wordTerms)
        {
            WordTerms = wordTerms;
        }

        /// <summary>
        /// The words in the current language, in capitals.
        /// </summary>
        public List<string> GetWords()
        {
            return WordTerms.Select(term => Localization.GetLocalizedString(term).ToUpperInvariant()).ToList();
        }

        public string GetWord()
        {
            List<string> words = GetWords();
            return words[UnityEngine.Random.Range(0, words.Count)];
        }

        /// <summary>
        /// One shuffled list of NUM_OPTIONS_PER_SPINNER letters for each letter of the word, holding
        /// that letter. Lists are drawn again until no other word fits them.
        /// </summary>
        public List<List<char>> GetCharacterValues(string word)
        {
            List<string> otherWords = GetWords().Where(w => w != word && w.Length == word.Length).ToList();
            List<char> alphabet = new List<char>();
            for (char c = 'A'; c <= 'Z'; c++)
            {
                alphabet.Add(c);
            }
            foreach (string w in GetWords())
            {
                alphabet.AddRange(w.Where(c => !alphabet.Contains(c)));
            }

            List<List<char>> values = null;
            for (int attempt = 0; attempt < MAX_ATTEMPTS; attempt++)
            {
                values = new List<List<char>>();
                foreach (char letter in word)
                {
                    List<char> others = alphabet.Where(c => c != letter).ToList();
                    List<char> options = new List<char> { letter };
                    while (options.Count < NUM_OPTIONS_PER_SPINNER && others.Count > 0)
                    {
                        int index = UnityEngine.Random.Range(0, others.Count);
                        options.Add(others[index]);
                        others.RemoveAt(index);
                    }
                    options.Shuffle();
                    values.Add(options);
                }
                if (!otherWords.Any(w => Fits(w, values)))
                {
                    break;
                }
            }
            return values;
        }

        protected static bool Fits(string word, List<List<char>> values)
        {
            for (int i = 0; i < word.Length; i++)
            {
                if (!values[i].Contains(word[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
