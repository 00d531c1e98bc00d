/*
 * Takes a photo through the MvvmCross picture chooser and returns cropped bytes, or rescales
 * existing image bytes, using ICropImageService when it is registered. Both static methods return
 * null when a needed service is missing or the crop or scale step fails.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.PictureChooser;

namespace ObvaTec.Common.Services
{
	public class PhotoService
	{
		/// <summary>
		/// Passed to TakePictureAsync as the largest pixel dimension and JPEG quality of the
		/// captured picture.
		/// </summary>
		const int MaxPixelDimension = 1024;
		const int DefaultJpegQuality = 90;

		public PhotoService ()
		{
		}

		public static async Task<byte[]> TakePhoto()
		{
			var cameraAvailible = Mvx.CanResolve<IMvxPictureChooserTask> ();

			if (cameraAvailible) 
			{
				var stream = await Mvx.Resolve<IMvxPictureChooserTask> ().TakePictureAsync (MaxPixelDimension, DefaultJpegQuality);

				if(stream != null)
				{
					await Task.Delay(500);

					using(stream)
					using(var mStream = new MemoryStream())
					{
						await stream.CopyToAsync(mStream,(int)stream.Length);				
						var imgBytes = mStream.ToArray();

						// Without a registered crop service the captured bytes are not returned;
						// the method falls through to null.
						if (imgBytes != null &&  Mvx.CanResolve<ICropImageService>()) 
						{
							var cropService = Mvx.Resolve<ICropImageService>();

							try 
							{
								var croppedImage = await cropService.CropImageFromOriginalToBytes(imgBytes);

								if(croppedImage != null)
								{
									return croppedImage;
								}

							}
							catch(NotImplementedException exception)
							{
								Mvx.Trace(string.Format("Maybe this issue causes from iOS platform: {0}", exception.ToString ()));							

								// When the crop call throws NotImplementedException, a fixed 80 by
								// 80 scaled image is returned instead.
								var GetScaledImageAndSave = cropService.GetScaledImage(imgBytes, 80,80);

								if(GetScaledImageAndSave != null)
								{
									return GetScaledImageAndSave; 
								}

							}
							catch(Exception exception)
							{
								Mvx.Trace(string.Format ("ImageCrop Exception: {0}", exception.ToString ()));
							}

						}
					}					
				}
			}
			return null;
		}

		public static byte[] GetPhotoWithSize(byte[] imageBytes, int width,int height)
		{			
			if (Mvx.CanResolve<ICropImageService>()) 
			{			
				var cropService = Mvx.Resolve<ICropImageService>();

				try
				{
					// Any exception from scaling is swallowed and yields null.
					var getCropped = cropService.GetScaledImage(imageBytes, width,height);

					if(getCropped != null)
						return getCropped;				

				}
				catch(Exception)
				{
				}
			}

			return null;
		}

	}
}
