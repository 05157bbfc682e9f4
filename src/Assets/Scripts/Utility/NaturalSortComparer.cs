/*
 * Compares the ToString text of two values piece by piece. Runs of digits are compared as whole
 * numbers, and other characters one at a time, ignoring case. Null values count as empty strings,
 * and descending order is the negated ascending result.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Orders by text with runs of digits compared as numbers, so "map2" comes before "map10".
    /// </summary>
    public class NaturalSortComparer<T> : IComparer<T>
    {
        private readonly bool isAscending;

        public NaturalSortComparer(bool inAscendingOrder = true)
        {
            isAscending = inAscendingOrder;
        }

        public int Compare(T x, T y)
        {
            int result = CompareNatural(x == null ? string.Empty : x.ToString(), y == null ? string.Empty : y.ToString());
            return isAscending ? result : -result;
        }

        private static int CompareNatural(string a, string b)
        {
            int i = 0;
            int j = 0;
            while (i < a.Length && j < b.Length)
            {
                // Both sides must be at a digit to compare numbers; a digit against a letter falls
                // through to the character comparison.
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    int startA = i;
                    int startB = j;
                    while (i < a.Length && char.IsDigit(a[i]))
                    {
                        i++;
                    }
                    while (j < b.Length && char.IsDigit(b[j]))
                    {
                        j++;
                    }

                    // Leading zeros do not count; a longer run of digits is the larger number.
                    string numberA = a.Substring(startA, i - startA).TrimStart('0');
                    string numberB = b.Substring(startB, j - startB).TrimStart('0');
                    // After trimming, "007" and "7" are equal and comparison moves on, while "2"
                    // against "10" differs in length, so "map2" comes first. An all-zero run trims
                    // to empty and sorts below any non-zero number.
                    if (numberA.Length != numberB.Length)
                    {
                        return numberA.Length.CompareTo(numberB.Length);
                    }

                    int numberResult = string.CompareOrdinal(numberA, numberB);
                    if (numberResult != 0)
                    {
                        return numberResult;
                    }
                }
                else
                {
                    // ToLowerInvariant makes "Map" and "map" compare equal.
                    int charResult = char.ToLowerInvariant(a[i]).CompareTo(char.ToLowerInvariant(b[j]));
                    if (charResult != 0)
                    {
                        return charResult;
                    }
                    i++;
                    j++;
                }
            }

            // Once one string is used up, the one with fewer characters left comes first, so "map"
            // precedes "map2", while "a01" and "a1" come out equal.
            return (a.Length - i).CompareTo(b.Length - j);
        }
    }
}
