/*
 * Orders strings letter by letter as the Danish alphabet does (da-DK), with Æ, Ø and Å after Z;
 * case only breaks a tie.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ObvaTec.Common.Utils
{
    public class DanishAlphabeticalComparer : IComparer<string>
    {
        public int Compare(string first, string second)
        {
            return string.Compare(first, second, CultureInfo.GetCultureInfo("da-DK"), CompareOptions.None);
        }
    }
}
