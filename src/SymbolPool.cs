/*
 * Maps keypad symbol characters to texture terms. A symbol's 1-based position in Symbols is
 * appended to a fixed term prefix. The static constructor fills the list before the first use.
 */
using System.Collections.Generic;

public class SymbolPool
{
	public static List<string> Symbols;

	public static string GetTermForSymbol(string symbol)
	{
		// IndexOf gives -1 for an unknown symbol, which yields term number 0. For duplicates it
		// uses the first match, so the first entry maps to term 1.
		int termNumber = Symbols.IndexOf(symbol) + 1;
		return "KeypadComponent/texture_SYMBOL" + termNumber;
	}

	static SymbolPool()
	{
        SymbolPool.Symbols = new List<string>()
        {
            "©",
            "★",
            "☆",
            "ټ",
            "Җ",
            "Ω",
            "Ѭ",
            "Ѽ",
            "ϗ",
            "ϫ",
            "Ϭ",
            "Ϟ",
            "Ѧ",
            "ӕ",
            "Ԇ",
            "Ӭ",
            "҈",
            "Ҋ",
            "ѯ",
            "¿",
            "¶",
            "Ͼ",
            "Ͽ",
            "Ψ",
            "Ѫ",
            "Ҩ",
            "҂",
            "Ϙ",
            "ζ",
            "ƛ",
            "ѣ"
        };
	}
}
