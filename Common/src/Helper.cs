/*
 * Converts zero-based integers to spreadsheet-style letter labels and counts the set bits in a
 * flag value.
 */
using System;

namespace Common;

public class Helper
{
    public static readonly char[] Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();

    public static string IntegerToString(int val)
    {
        int i = val + 1;    // make this 1-indexed
        String s = String.Empty;

        while (i > 0) 
        {
            // Bijective base 26: 0 gives A, 25 gives Z, and 26 gives AA (i = 27 and d = 0, then i
            // = 1).
            int d = (i - 1) % 26;
            s =  Alphabet[d] + s;
            i = (i - d) / 26;
        }

        return s;
    }

    public static int GetEnumFlagCount(long lValue)
    {
        int iCount = 0;
        while (lValue != 0)
        {
            // Clears the lowest set bit, so the loop runs once per set bit: 0b1010 gives 2.
            lValue = lValue & (lValue - 1);
            ++iCount;
        }
        return iCount;
    }

}
