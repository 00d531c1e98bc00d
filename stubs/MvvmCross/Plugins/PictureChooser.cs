// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.PictureChooser): taking a picture. Own code written from the callers.
using System.IO;
using System.Threading.Tasks;
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.PictureChooser
{
	/// <summary>The stream holds the JPEG of the picture, scaled to fit maxPixelDimension; null when cancelled.</summary>
	public interface IMvxPictureChooserTask
	{
		Task<Stream> TakePictureAsync(int maxPixelDimension, int percentQuality);
	}

	/// <summary>Nothing portable to register: the platform part supplies IMvxPictureChooserTask.</summary>
	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			this.EnsurePlatformAdaptionLoaded();
		}
	}
}
