/*
 * Custom formatter that picks a singular or plural form: a format such as "item;items" yields
 * "item" for an argument of 1 and "items" for any other int.
 */
using System;

namespace Assets.Scripts.Rules
{
public class PluralFormatProvider: IFormatProvider, ICustomFormatter {
    public Object GetFormat(Type formatType) {
        return this;
    }

    public string Format(string formatString, Object arg, IFormatProvider formatProvider) {
        string[] semiSplit = (formatString ?? string.Empty).Split(';');
        if (semiSplit.Length > 1) {
            int val = (int)arg;
            int idx = (val == 1 ? 0 : 1);
            return semiSplit[idx];
        }

        return arg.ToString();
    }
}
}
