/*
 * Turns image bytes into an 80x80 thumbnail. The bytes are written to a fixed temporary file, the
 * CropImage screen is started on that file, and the result arrives through its static MediaCroped
 * event. The pending TaskCompletionSource is held in _completionSource, and a second call while
 * one is pending throws. The event handler clears that field, unsubscribes itself and then
 * completes or faults the task. The GetScaledImage overloads scale a file or a byte array directly
 * and return null on any failure.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using ObvaTec.Common;
using ObvaTec.Droid.Utils;
using Environment = System.Environment;

namespace ObvaTec.Droid
{
	public class DroidCropImageService : ICropImageService
	{
		private int _requestId;

		/// <summary>
		/// Returns the current id and then advances it, wrapping to 0 after Int32.MaxValue instead
		/// of overflowing; the id is used only as the task's AsyncState.
		/// </summary>
		private int GetRequestId()
		{
			int r = _requestId;
			if (_requestId == Int32.MaxValue)
			{
				_requestId = 0;
				return r;
			}
			_requestId++;
			return r;
		}

		TaskCompletionSource<byte[]> _completionSource;

		public Task<byte[]> CropImageFromOriginalToBytes(byte[] imageBytes)
		{
			var localCS = new TaskCompletionSource<byte[]>(GetRequestId());

			// Stores the new source only if none is pending, so only one crop can be active at a
			// time.
			if (Interlocked.CompareExchange(ref _completionSource, localCS, null) != null)
				throw new InvalidOperationException("Only one operation can be active at a time");
			
			var startFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+ "/tempimage/";
			// Each call writes to the same file, replacing the previous image; a failed write is
			// only traced, and the crop screen still starts.
			var filePath = startFolder + "profileimage.jpg";
			if (!Directory.Exists (startFolder)) {
				Directory.CreateDirectory (startFolder);
			}
			try
			{
				System.IO.File.WriteAllBytes (filePath, imageBytes);
			}
			catch (Exception e)
			{
				Mvx.Trace ("File Write Exception: {0}", e.ToString ());                
			}
           
			var currentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();

			var intent = new Intent (currentTopActivity.Activity, typeof(CropImage));
			 intent.PutExtra ("image-path", filePath);
			intent.PutExtra ("scale", true);

            EventHandler<ObvaTec.Common.XViewEventArgs> handler = null;
            handler = (s, e) => {
               var cs = Interlocked.Exchange(ref _completionSource, null);
                CropImage.MediaCroped -= handler;
                try
                {
                    // A null bitmap, as sent by the discard button, makes the scaling throw, so
                    // the task is faulted rather than completed.
                    var scaledImage = Bitmap.CreateScaledBitmap(e.CastObject as Bitmap, 80, 80, false);
                    cs.SetResult(ImageHelper.BitmapToBytes(scaledImage));
                }
                catch (Exception ex)
                {
                    cs.TrySetException(ex);
                    
                }
            };
          
            CropImage.MediaCroped += handler;
            currentTopActivity.Activity.StartActivity(intent);
            return _completionSource.Task;
		}

        public byte[] GetScaledImage(string filePath, int width, int height)
	    {
	        try
	        {
	            var bytes = ImageHelper.BitmapToBytes(Bitmap.CreateScaledBitmap(BitmapFactory.DecodeFile(filePath), width, height, false));
	            return bytes;
	        }
	        catch (Exception)
	        {
	            
	        }
	       return null;
	    }

        public byte[] GetScaledImage(byte[] imageBytes, int width, int height) 
	    {
	        if (imageBytes == null)
	            return null;
	        try
	        {
                var bytes = ImageHelper.BitmapToBytes(Bitmap.CreateScaledBitmap(BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length), width, height, false));
	            return bytes;
	        }
	        catch (Exception)
	        {
	            
	        }
	       return null;
	    }
	}
}
