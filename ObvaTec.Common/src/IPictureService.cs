/*
 * Declares a profile picture upload to a URL that reports success and a message through a
 * callback.
 */
using System;
using ObvaTec.Common.Model;

namespace ObvaTec.Common
{
    public interface IPictureService
    {
        void UploadProfilePicture(string url, byte[] imageData, Action<bool,string> callback);
    }
}
