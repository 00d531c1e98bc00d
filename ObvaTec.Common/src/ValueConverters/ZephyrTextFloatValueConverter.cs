/*
 * Two converters fill the localized "zephyr_text {0}" template with a number at {0}. The float
 * version shows "?" for zero or negative values. The record version returns an empty string when
 * IsValid is false and otherwise inserts LungFunction.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Plugins.Color;
using ObvaTec.BluetoothPlugin.Devices.Zephyr;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.ValueConverters
{
    public class ZephyrTextFloatValueConverter : MvxValueConverter<float, string>
    {
        protected override string Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            return value <= 0 ? "?" : string.Format("zephyr_text {0}".Local(), value);
        }
    }

    public class ZephyrTextValueConverter : MvxValueConverter<ZephyrRecord, string>
    {
        protected override string Convert(ZephyrRecord value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.IsValid)
                return string.Empty;

            return string.Format("zephyr_text {0}".Local(), value.LungFunction);
        }
    }
}
