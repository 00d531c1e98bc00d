// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.Color): converters from values to native colours. Own code written from the callers.
using System;
using System.Globalization;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Plugins;
using Cirrious.CrossCore.UI;

namespace Cirrious.MvvmCross.Plugins.Color
{
	/// <summary>Turns an MvxColor into the platform's colour; registered by the platform part.</summary>
	public interface IMvxNativeColor
	{
		object ToNative(MvxColor color);
	}

	public static class MvxNativeColor
	{
		/// <summary>The platform colour, or the MvxColor itself while no IMvxNativeColor is registered.</summary>
		public static object ToNative(MvxColor color)
		{
			IMvxNativeColor native;
			return color != null && Mvx.TryResolve(out native) ? native.ToNative(color) : color;
		}
	}

	public abstract class MvxColorValueConverter : MvxValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return MvxNativeColor.ToNative(Convert(value, parameter, culture));
		}

		protected abstract MvxColor Convert(object value, object parameter, CultureInfo culture);
	}

	public abstract class MvxColorValueConverter<T> : MvxValueConverter<T, object>
	{
		protected override object Convert(T value, Type targetType, object parameter, CultureInfo culture)
		{
			return MvxNativeColor.ToNative(Convert(value, parameter, culture));
		}

		protected abstract MvxColor Convert(T value, object parameter, CultureInfo culture);
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			this.EnsurePlatformAdaptionLoaded();
		}
	}
}
