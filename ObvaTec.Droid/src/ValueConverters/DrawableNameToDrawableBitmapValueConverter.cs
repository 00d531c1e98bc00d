/*
 * Turns a binding into an Android Drawable, either a packaged drawable resource or a base64 image
 * stored in the event repository. The application context and the repository are resolved lazily
 * from the Mvx container and cached. Convert takes the image kind from the first element of the
 * parameter array and the lookup key from the second; the bound value only decides the empty-id
 * fallback for remote images.
 */
using System;
using System.Globalization;
using ObvaTec.Common.Services.Repository;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Android.Content;
using Android.Graphics.Drawables;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.ValueConverters
{
    public class DrawableNameToDrawableBitmapValueConverter : MvxValueConverter<string, Drawable>
    {
        private Context _context;
        /// <summary>
        /// Resolved once and reused for every resource lookup.
        /// </summary>
        private Context Context
        {
            get
            {
                _context = _context ?? Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext;
                return _context;
            }
        }

        private IEventRepository _dbManager;
        /// <summary>
        /// Resolved on the first remote lookup and cached after that.
        /// </summary>
        private IEventRepository DBManager
        {
            get
            {
                _dbManager = _dbManager ?? Mvx.Resolve<IEventRepository>();
                return _dbManager;
            }
        }

        protected override Drawable Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be an object array whose first element is a boxed int and whose
            // second element names the module; any other shape throws an invalid cast or index
            // exception.
            object[] array = (object[])parameter;
            var imageType = (int)array[0];
            var compareResult1 = 0; //Local image
            var compareResult2 = 1; //Remote image

            string Module = array[1].ToString();
           
            // An empty value with the remote type returns userdefault at once, without querying
            // the repository.
            if (string.IsNullOrEmpty(value) && imageType == compareResult2)
            {
                //Der er ikke noget id tildelt, så altså et Default image
                return Context.Resources.GetDrawable(Resource.Drawable.userdefault);
            }
            if (imageType == compareResult1)
            {
                // Select the local drawable based on the name
                return LoadLocalImage(Module);
            }         
            // Any imageType other than 0, including values besides 1, goes to the repository
            // lookup.
            return LoadRemoteImage(Module);
        }

        private Drawable LoadLocalImage(string value)
        {
            // Android resource names cannot hold hyphens, so a name like chest-pain is looked up
            // as chest_pain.
            var name = value.Replace('-', '_');
            var resourceId = Context.Resources.GetIdentifier(name, "drawable", Context.PackageName);
            // GetIdentifier returns 0 for an unknown name, which this check catches.
            if (resourceId <= 0)
            {
                // There was no matching image file. Select the default.
                resourceId = Resource.Drawable.userdefault;
            }
            return Context.Resources.GetDrawable(resourceId);
        }

        private Drawable LoadRemoteImage(string value)
        {
           
            // Wraps the repository result with Optional, then decodes its Base64Image through
            // ImageHelper.
            var result = ObvaTec.Common.Utils.FunctionalExtensionMethods.Optional(DBManager.GetUserDefinedImage(value));
            var temp = result.Base64Image;
            return ImageHelper.ToDrawableFromBase64(temp);

        }
    }

}
