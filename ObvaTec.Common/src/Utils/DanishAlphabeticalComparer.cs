/*
 * Orders strings by the UTF-16 code of their first character only, so "Zoo" precedes "apple";
 * empty strings throw.
 */
using System;
using System.Collections.Generic;

namespace ObvaTec.Common.Utils
{
    public class DanishAlphabeticalComparer : IComparer<string>
    {
        public int Compare(string first, string second)
        {
            var x = (int)first.ToCharArray()[0];
            var y = (int)second.ToCharArray()[0];
            return x.CompareTo(y);
        }
    }
}
