/*
 * Turns server key strings into their positions in a fixed list of seven keys, so the result array
 * lines up item for item with the input array.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Services;
using Cirrious.CrossCore.Converters;

namespace ObvaTec.Droid.ValueConverters
{
    public class WhatCitizenCanDoServerBaseLineValueConverter : MvxValueConverter<string[], int[]>
    {

        // flowers, bed_linens, waste, dish, toilet_bath, post, nothing
        List<string> values = new List<string>() { "flowers", "bed_linens", "waste", "dish", "toilet_bath", "post", "nothing" };
        public WhatCitizenCanDoServerBaseLineValueConverter() { }

        protected override int[] Convert(string[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<int> tmpValues = new List<int>();

            foreach (string s in value)
            {
                // IndexOf gives -1 for an unknown key, so post gives 5 and an unlisted string
                // gives -1; a null input array throws in the foreach.
                tmpValues.Add(values.IndexOf(s));
            }
            return tmpValues.ToArray();
        }
    }
}
