/*
 * Bitmap and Drawable utilities: cropping an image to a circle, rasterising drawables, decoding
 * Base64 images, recolouring pixels near a given colour, JPEG encoding, rotation, and scaling with
 * a centre crop to a target size. RotateImage recycles its input once it makes a rotated copy, so
 * callers must use the returned bitmap. Error handling differs by method. The circle crop reports
 * to IInsightsService and returns null, and ToBitmap swallows errors. Rotation falls back to the
 * original bitmap on out-of-memory, and the remaining methods let exceptions through.
 */
using System;
using Android.Graphics;
using Java.IO;
using Java.Lang;
using Android.Graphics.Drawables;
using System.IO;
using Cirrious.CrossCore;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTec.Droid.Utils
{
    public static class ImageHelper
    {
        /// <summary>
        /// Returns a square bitmap whose side is max(width, height), with the image stretched to
        /// fill it and clipped to the inscribed circle. A 200x100 image becomes a 200x200 circle
        /// stretched to twice its height. A null input gives null.
        /// </summary>
        public static Bitmap GetRoundedCornerBitmap(Bitmap bitmap)
        {
            if (bitmap != null)
            {
                try
                {
                    var width = System.Math.Max(bitmap.Width, bitmap.Height);
                    Bitmap bitmap2 = Bitmap.CreateBitmap(width, width, Bitmap.Config.Argb8888);
                    Canvas canvas = new Canvas(bitmap2);
                    Paint paint = new Paint();
                    Rect rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
                    RectF rectF = new RectF(0, 0, width, width);
                    paint.AntiAlias = true;
                    // Clears to fully transparent, so everything outside the oval stays
                    // see-through.
                    canvas.DrawARGB(0, 0, 0, 0);
                    canvas.DrawOval(rectF, paint);
                    // SrcIn keeps the drawn bitmap only where the oval already has pixels, which
                    // produces the circular clip.
                    paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
                    canvas.DrawBitmap(bitmap, rect, rectF, paint);
                    return bitmap2;
                }
                catch (System.Exception ex)
                {
                    var properties = new Dictionary<string, string>();
                        properties.Add("Width", bitmap.Width.ToString());
                        properties.Add("Height", bitmap.Height.ToString());

                    Mvx.GetSingleton<IInsightsService>().ReportError(ex, properties);
                }
            }
            return null;
        }

        public static Bitmap ToBitmap(this Drawable drawable)
        {
            Bitmap bitmap = null;

            try
            {
                // Drawables without an intrinsic size report -1, so each side is forced to at
                // least 1 pixel.
                bitmap = Bitmap.CreateBitmap(System.Math.Max(1, drawable.IntrinsicWidth), System.Math.Max(1, drawable.IntrinsicHeight), Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(bitmap);
                drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
                drawable.Draw(canvas);
                return bitmap;
            }
            catch (System.Exception)
            {
            }
            // On failure this may be a bitmap that was created but not drawn, or null if creation
            // itself failed.
            return bitmap;
        }

        public static Drawable ToDrawableFromBase64(string base64Image)
        {
            // Invalid Base64 throws FormatException; bytes that are not a decodable image make
            // DecodeByteArray return null.
            byte[] decodedString = System.Convert.FromBase64String(base64Image);
            return new BitmapDrawable(BitmapFactory.DecodeByteArray(decodedString, 0, decodedString.Length));
        }

        public static Bitmap ToBitmapFromBase64(string base64Image)
        {
            byte[] decodedString = System.Convert.FromBase64String(base64Image);
            return BitmapFactory.DecodeByteArray(decodedString, 0, decodedString.Length);
        }

        public static Drawable ChangeColor(Drawable drawable, Android.Graphics.Color fromColor, Android.Graphics.Color targetColor, float tolerance = 20.0f)
        {
            return new BitmapDrawable(ChangeColor(drawable.ToBitmap(), fromColor, targetColor, tolerance));
        }

        /// <summary>
        /// Replaces pixels that exactly match fromColor, plus semi-transparent pixels whose RGB
        /// lies within tolerance of it, with targetColor at one less alpha. It writes into the same
        /// bitmap if it is mutable, otherwise into a mutable copy.
        /// </summary>
        public static Bitmap ChangeColor(Bitmap bitmap, Android.Graphics.Color fromColor, Android.Graphics.Color targetColor, float tolerance = 20.0f)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            int[] pixels = new int[width* height];

            // Each channel's window is fromColor ± tolerance/2, clamped to 0..255: with R = 250
            // and tolerance 20 the red window is 240 to 255.
            float[] rangeR = new float[]
            {
                System.Math.Max(fromColor.R - (tolerance / 2), 0),
                System.Math.Min(fromColor.R + (tolerance / 2), 255)
            };
            float[] rangeG = new float[]
            {
                System.Math.Max(fromColor.G - (tolerance / 2), 0),
                System.Math.Min(fromColor.G + (tolerance / 2), 255)
            };
            float[] rangeB = new float[]
                     {
                System.Math.Max(fromColor.B - (tolerance / 2), 0),
                System.Math.Min(fromColor.B + (tolerance / 2), 255)
            };

            bitmap.GetPixels(pixels, 0, width, 0, 0, width, height);

            for (int i = 0; i < pixels.Length; i++)
            {
                // Exact matches compare the full ARGB value, so alpha must match too.
                if (pixels[i] == fromColor)
                {
                    // Alpha is targetColor.A - 1, so an opaque target gives 254, which the
                    // near-match test below (alpha under 254) excludes.
                    pixels[i] = new Color(targetColor.R, targetColor.G, targetColor.B, (int)targetColor.A - 1);
                    continue;
                }

                // Let's transform the colors that are already pretty close to your color.
                // We need to x-fade the colors to create as little aliasing as possible,
                // so what makes this work is the alpha value.

                int r = Color.GetRedComponent(pixels[i]);
                int g = Color.GetGreenComponent(pixels[i]);
                int b = Color.GetBlueComponent(pixels[i]);
                int a = Color.GetAlphaComponent(pixels[i]);

                // Near matches count only for partially transparent pixels with alpha 1 to 253, so
                // opaque pixels of a near colour are left alone.
                if (r >= rangeR[0] && r <= rangeR[1] &&
                g >= rangeG[0] && g <= rangeG[1] &&
                b >= rangeB[0] && b <= rangeB[1] &&
                a > 0 && a < 254)
                {
                    pixels[i] = new Color(targetColor.R, targetColor.G, targetColor.B, (int)targetColor.A - 1);
                }
            }

            if (bitmap.IsMutable)
            {
                bitmap.SetPixels(pixels, 0, width, 0, 0, width, height);
                return bitmap;
            }
            else
            {
                // Immutable bitmaps cannot take SetPixels, so a mutable copy in the same config
                // receives the pixels and the input stays unchanged.
                Bitmap newBitmap = bitmap.Copy(bitmap.GetConfig(), true);
                newBitmap.SetPixels(pixels, 0, width, 0, 0, width, height);
                return newBitmap;
            }
        }

        public static byte[] BitmapToBytes(this Bitmap myBitmapImage)
        {
            var stream = new MemoryStream();
            // JPEG at quality 100; any transparency is lost because JPEG has no alpha channel.
            myBitmapImage.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Rotates about the centre, and the result takes the rotated bounds, so 90 degrees swaps
        /// width and height. Zero degrees or a null bitmap returns the input as is.
        /// </summary>
        public static Bitmap RotateImage(Bitmap b, int degrees)
        {
            if (degrees != 0 && b != null)
            {
                Matrix matrix = new Matrix();
                matrix.SetRotate(degrees, (float)b.Width / 2, (float)b.Height / 2);

                try
                {
                    Bitmap b2 = Bitmap.CreateBitmap(b, 0, 0, b.Width, b.Height, matrix, true);
                    if (b != b2)
                    {
                        // The input is recycled once a distinct rotated copy exists, so callers
                        // must stop using the bitmap they passed in.
                        b.Recycle();
                        b = b2;
                    }
                }
                catch (OutOfMemoryError)
                {
                    // We have no memory to rotate. Return the original bitmap.
                }
            }

            return b;
        }

        /// <summary>
        /// Fits source into exactly targetWidth by targetHeight. When scaleUp is false and the
        /// source is smaller on either side, it is centred unscaled on a new bitmap. Otherwise it
        /// is scaled to cover the target, and the overflow is cropped equally from both sides. The
        /// scaler matrix passed in is modified.
        /// </summary>
        public static Bitmap Transform(Matrix scaler, Bitmap source, int targetWidth, int targetHeight, bool scaleUp)
        {
            int deltaX = source.Width - targetWidth;
            int deltaY = source.Height - targetHeight;
            if (!scaleUp)
            {
                // In this case the bitmap is smaller, at least in one dimension,
                // than the target. Transform it by placing as much of the image
                // as possible into the target and leaving the top/bottom or
                // left/right (or both) black.
                if (deltaX < 0 || deltaY < 0)
                {
                    Bitmap b2 = Bitmap.CreateBitmap(targetWidth, targetHeight, Bitmap.Config.Argb8888);
                    Canvas c = new Canvas(b2);

                    int deltaXHalf = System.Math.Max(0, deltaX / 2);
                    int deltaYHalf = System.Math.Max(0, deltaY / 2);
                    Rect src = new Rect(deltaXHalf, deltaYHalf,
                            deltaXHalf + System.Math.Min(targetWidth, source.Width),
                            deltaYHalf + System.Math.Min(targetHeight, source.Height));
                    // Example: a 100x100 source into 200x150 gives src (0,0,100,100) and dst
                    // (50,25,150,125).
                    int dstX = (targetWidth - src.Width()) / 2;
                    int dstY = (targetHeight - src.Height()) / 2;
                    Rect dst = new Rect(dstX, dstY,
                            targetWidth - dstX,
                            targetHeight - dstY);
                    c.DrawBitmap(source, src, dst, null);
                    return b2;
                }
            }
            float bitmapWidthF = source.Width, bitmapHeightF = source.Height;

            float bitmapAspect = bitmapWidthF / bitmapHeightF;
            float viewAspect = (float)targetWidth / targetHeight;


            // A source wider in aspect than the target is scaled to match the height, otherwise to
            // match the width, so the scaled image covers the target in both dimensions.
            if (bitmapAspect > viewAspect)
            {
                float scale = targetHeight / bitmapHeightF;
                // Scales from 0.9 to 1 are skipped, and the slightly larger source is only
                // cropped.
                if (scale < .9F || scale > 1F)
                {
                    scaler.SetScale(scale, scale);
                }
                else
                {
                    scaler = null;
                }
            }
            else
            {
                float scale = targetWidth / bitmapWidthF;
                if (scale < .9F || scale > 1F)
                {
                    scaler.SetScale(scale, scale);
                }
                else
                {
                    scaler = null;
                }
            }
            Bitmap b1;

            if (scaler != null)
            {
                b1 = Bitmap.CreateBitmap(source, 0, 0,
                        source.Width, source.Height, scaler, true);
            }
            else
            {
                b1 = source;
            }

            // Example: 400x200 into 100x100 scales by 0.5 to 200x100; dx1 is 100, so the crop
            // starts at x = 50.
            int dx1 = System.Math.Max(0, b1.Width - targetWidth);
            int dy1 = System.Math.Max(0, b1.Height - targetHeight);

            Bitmap b2n = Bitmap.CreateBitmap(b1, dx1 / 2, dy1 / 2,
                    targetWidth, targetHeight);

            // The source bitmap is never recycled here, only a scaled intermediate.
            if (b1 != source)
            {
                b1.Recycle();
            }
            return b2n;
        }
    }
}
