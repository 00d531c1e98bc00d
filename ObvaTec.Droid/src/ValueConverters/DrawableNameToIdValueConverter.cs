/*
 * Maps a drawable name from a binding to its Android resource id, falling back to the userdefault
 * id for an empty name or for a name with no matching resource. The application context, needed
 * for the resources and the package name, is resolved from the Mvx container on first use and
 * cached.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Android.Content;

namespace ObvaTec.Droid.ValueConverters
{
    public class DrawableNameToIdValueConverter : MvxValueConverter<string, int>
    {
        private Context _context;
        private Context Context
        {
            get
            {
                _context = _context ?? Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext;
                return _context;
            }
        }

        protected override int Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value))
            {
                // There is no name. Select the default.
                return Resource.Drawable.userdefault;
            }

            // Hyphens become underscores because Android resource names cannot hold them; icon-red
            // is looked up as icon_red.
            var name = value.Replace('-', '_');
            var resourceId = Context.Resources.GetIdentifier(name, "drawable", Context.PackageName);
            if (resourceId <= 0)
            {
                // There was no matching image file. Select the default.
                resourceId = Resource.Drawable.userdefault;
            }
            return resourceId;
        }
    }
}
