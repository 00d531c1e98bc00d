/*
 * Downloads base64 images for every name not yet in the event repository and stores each one as a
 * UserDefinedImage. The lock serializes the inserts that download callbacks make, and a single
 * commit follows the loop.
 */
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils;

namespace ObvaTec.Common.Services
{
    public class ImageService : IImageService
    {
        private static readonly object _lockObject = new object();

        public void GetUsedDefinedImages(Dictionary<string, string> images)
        {
            var dbManager = Mvx.GetSingleton<IEventRepository>();

            foreach (var image in images)
            {
                // Names that are already stored are skipped, so repeated calls download only new
                // icons.
                if (dbManager.GetUserDefinedImage(image.Key) == null)
                {
                    ImageUtils.GetImage64(image.Value, ((base64Image) =>
                    {
                        var userDefinedImage = new UserDefinedImage
                        {
                            Name = image.Key, Base64Image = base64Image
                        };
                        lock (_lockObject)
                        {
                            dbManager.InsertUserDefinedImage(userDefinedImage);
                        }
                    }), ((error) => {}));
                }
            }
            dbManager.CommitTransaction<UserDefinedImage>();
        }

        public void GetUsedDefinedImages(Dictionary<string, string> images, Action<List<UserDefinedImage>> callbackOK)
        {
        }
    }
}
