/*
 * Reports whether a sequence has at least one element and treats null as empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Android.Graphics;
using Cirrious.CrossCore.Converters;

namespace ObvaTec.Droid.ValueConverters
{
    public class HasItemsValueConverter : MvxValueConverter<IEnumerable, bool>
    {
        protected override bool Convert(IEnumerable value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
            {
                return false;
            }
            else
            {
                // Asks only for the first element, so a lazy or long sequence is never walked in
                // full.
                return value.GetEnumerator().MoveNext();
            }
        }
    }
}
