/*
 * Loads user-defined images named in a string dictionary. One overload returns nothing; the other
 * passes the resulting UserDefinedImage list to a callback.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services
{
    public interface IImageService
    {
        void GetUsedDefinedImages(Dictionary<string, string> images);

        void GetUsedDefinedImages(Dictionary<string, string> images, Action<List<UserDefinedImage>> callbackOK);
    }
}
