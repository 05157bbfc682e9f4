/*
 * Defines chip types as a label plus the bit filters that ICChip.FilterSequence uses. An AND
 * filter outputs 1 when all of its input bits are set, an OR filter outputs 1 when any is set, and
 * a 0 entry outputs 0. Entry k of an array drives output bit Length - 1 - k. Input bit 0 is the
 * chip's highest-numbered trace.
 */
using System;
using UnityEngine;

public class ICChipType {

    public string Label;

    public int[] AndFilters;
    public int[] OrFilters;

    public static ICChipType Spacer()
    {
        ICChipType spacer = new ICChipType();
        spacer.Label = String.Empty;
        spacer.AndFilters = new int[0];
        // A single OR filter of 1 copies the one input straight to the output.
        spacer.OrFilters = new int[1] {1};
        return spacer;
    }

    public static ICChipType LS13()
    {
        ICChipType ls13 = new ICChipType();
        ls13.Label = "LS13";
        ls13.AndFilters = new int[0];
        // Output bits 2, 1 and 0 take inputs 0, 2 and 1.
        ls13.OrFilters = new int[3] { 1, 4, 2 };
        return ls13;
    }

    public static ICChipType S4()
    {
        ICChipType s4 = new ICChipType();
        s4.Label = "S4";
        // Output bit 0 is set only when both prongs are hot.
        s4.AndFilters = new int[2] { 0, 3 };
        s4.OrFilters = new int[0];
        return s4;
    }

    public static ICChipType RS13()
    {
        ICChipType rs13 = new ICChipType();
        rs13.Label = "RS13";
        rs13.AndFilters = new int[0];
        rs13.OrFilters = new int[3] { 1, 0, 4 };
        return rs13;
    }

    public static ICChipType MN3()
    {
        ICChipType mn3 = new ICChipType();
        mn3.Label = "MN3";
        // Output bit 1 is set when inputs 2 and 1 are both set, bit 0 copies input 0, and bit 2
        // stays 0.
        mn3.AndFilters = new int[3] { 0, 6, 0 };
        mn3.OrFilters = new int[3] { 0, 0, 1 };
        return mn3;
    }

    public static ICChipType NM3()
    {
        ICChipType nm3 = new ICChipType();
        nm3.Label = "NM3";
        nm3.AndFilters = new int[0];
        nm3.OrFilters = new int[3] { 4, 2, 1 };
        return nm3;
    }

    public static ICChipType X4()
    {
        ICChipType x4 = new ICChipType();
        x4.Label = "X4";
        x4.AndFilters = new int[0];
        x4.OrFilters = new int[2] { 0, 1 };
        return x4;
    }
}
