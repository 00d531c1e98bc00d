/*
 * Declares image operations: an async crop that returns bytes, and scaling to a given width and
 * height from either a file path or raw bytes.
 */
using System.Threading.Tasks;

namespace ObvaTec.Common
{
    public interface ICropImageService
    {
        Task<byte[]> CropImageFromOriginalToBytes(byte[] imageBytes);
        byte[] GetScaledImage(string filePath, int width, int height);
        byte[] GetScaledImage(byte[] imageBytes, int width, int height);
    }
}
