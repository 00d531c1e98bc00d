// Stand-in for Mono.Android (Android.Graphics, Drawables): colours with real ARGB maths, bitmaps as pixel arrays, paints/canvases that draw nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.Runtime;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;
		public Color(int argb) { this.argb = argb; }
		public Color(int r, int g, int b) : this(r, g, b, 255) { }
		public Color(int r, int g, int b, int a) { argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff); }
		public Color(byte r, byte g, byte b, byte a) : this((int)r, g, b, a) { }

		public byte A => (byte)(argb >> 24);
		public byte R => (byte)(argb >> 16);
		public byte G => (byte)(argb >> 8);
		public byte B => (byte)argb;
		public int ToArgb() => argb;
		public static implicit operator int(Color c) => c.argb;
		public override bool Equals(object obj) => obj is Color c && c.argb == argb;
		public override int GetHashCode() => argb;
		public static bool operator ==(Color a, Color b) => a.argb == b.argb;
		public static bool operator !=(Color a, Color b) => a.argb != b.argb;
		public override string ToString() => "#" + argb.ToString("X8");

		static readonly Dictionary<string, int> names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
		{
			["black"] = unchecked((int)0xFF000000), ["darkgray"] = unchecked((int)0xFF444444), ["gray"] = unchecked((int)0xFF888888), ["lightgray"] = unchecked((int)0xFFCCCCCC),
			["white"] = -1, ["red"] = unchecked((int)0xFFFF0000), ["green"] = unchecked((int)0xFF00FF00), ["blue"] = unchecked((int)0xFF0000FF), ["yellow"] = unchecked((int)0xFFFFFF00),
			["cyan"] = unchecked((int)0xFF00FFFF), ["magenta"] = unchecked((int)0xFFFF00FF), ["transparent"] = 0,
		};
		// #RGB, #ARGB, #RRGGBB, #AARRGGBB or a colour name, as Android accepts.
		public static Color ParseColor(string colorString)
		{
			if (string.IsNullOrEmpty(colorString)) throw new Java.Lang.IllegalArgumentException("Unknown color");
			if (colorString[0] != '#') return names.TryGetValue(colorString, out var n) ? new Color(n) : throw new Java.Lang.IllegalArgumentException("Unknown color");
			var hex = colorString.Substring(1);
			// Here, three- and four-digit forms are widened by doubling each digit, and only the
			// twelve names in the table are known. Android's parseColor throws for any hex length
			// other than six or eight, and it also knows names such as grey, lime, navy and teal.
			if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(Array.ConvertAll(hex.ToCharArray(), c => new string(c, 2)));
			if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v) || (hex.Length != 6 && hex.Length != 8)) throw new Java.Lang.IllegalArgumentException("Unknown color");
			return new Color(unchecked((int)(hex.Length == 6 ? v | 0xFF000000 : v)));
		}
		public static int GetAlphaComponent(int color) => (color >> 24) & 0xff;
		public static int GetRedComponent(int color) => (color >> 16) & 0xff;
		public static int GetGreenComponent(int color) => (color >> 8) & 0xff;
		public static int GetBlueComponent(int color) => color & 0xff;
		public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);
		public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);
		public static Color Black => new Color(names["black"]);
		public static Color DarkGray => new Color(names["darkgray"]);
		public static Color Gray => new Color(names["gray"]);
		public static Color LightGray => new Color(names["lightgray"]);
		public static Color White => new Color(-1);
		public static Color Red => new Color(names["red"]);
		public static Color Green => new Color(names["green"]);
		public static Color Blue => new Color(names["blue"]);
		public static Color Yellow => new Color(names["yellow"]);
		public static Color Cyan => new Color(names["cyan"]);
		public static Color Magenta => new Color(names["magenta"]);
		public static Color Transparent => new Color(0);
	}

	[Flags] public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16, FakeBoldText = 32 }

	public class Paint : Java.Lang.Object
	{
		public Paint() { }
		/// <summary>
		/// Only AntiAlias is read from the flags here. Android's constructor sets every flag given,
		/// such as Dither, FilterBitmap or FakeBoldText.
		/// </summary>
		public Paint(PaintFlags flags) { AntiAlias = (flags & PaintFlags.AntiAlias) != 0; }
		/// <summary>
		/// Only Color and TextSize are copied in this stub. Android copies every attribute of the
		/// paint, including style and typeface.
		/// </summary>
		public Paint(Paint paint) { Color = paint.Color; TextSize = paint.TextSize; }
		public virtual Color Color { get; set; } = Color.Black;
		public virtual int Alpha { get => Color.A; set => Color = new Color(Color.R, Color.G, Color.B, value); }
		public virtual bool AntiAlias { get; set; }
		public virtual bool Dither { get; set; }
		public virtual bool FilterBitmap { get; set; }
		public virtual bool FakeBoldText { get; set; }
		public virtual float TextSize { get; set; } = 12;
		public virtual float StrokeWidth { get; set; }
		public virtual Align TextAlign { get; set; } = Align.Left;
		public virtual Cap StrokeCap { get; set; } = Cap.Butt;
		public virtual Join StrokeJoin { get; set; } = Join.Miter;
		public virtual Style GetStyle() => style;
		Style style = Style.Fill;
		public virtual Typeface Typeface { get; set; }
		public virtual void SetStyle(Style style) { this.style = style; }
		public virtual void SetARGB(int a, int r, int g, int b) { Color = new Color(r, g, b, a); }
		/// <summary>
		/// These three setters return their argument without keeping it, so nothing reads the
		/// filter, transfer mode or shader later. Android's paint stores each one.
		/// </summary>
		public virtual ColorFilter SetColorFilter(ColorFilter filter) => filter;
		public virtual Xfermode SetXfermode(Xfermode xfermode) => xfermode;
		public virtual Shader SetShader(Shader shader) => shader;
		public virtual Typeface SetTypeface(Typeface typeface) { Typeface = typeface; return typeface; }
		/// <summary>
		/// The shadow layer is dropped here, unlike Android, which keeps it for text and shapes.
		/// </summary>
		public virtual void SetShadowLayer(float radius, float dx, float dy, Color shadowColor) { }
		public virtual void ClearShadowLayer() { }
		// Text metrics from a fixed glyph box (0.6 x 1 of the text size); no fonts are measured.
		public virtual void GetTextBounds(string text, int start, int end, Rect bounds) => bounds.Set(0, (int)-TextSize, (int)MeasureText(text.Substring(start, end - start)), 0);
		public virtual float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.6f;
		/// <summary>
		/// Ascent and descent are fixed fractions of the text size (for size 20, -16 and 4).
		/// Android reads them from the typeface.
		/// </summary>
		public virtual float Ascent() => -TextSize * 0.8f;
		public virtual float Descent() => TextSize * 0.2f;
		public sealed class Style : Java.Lang.Object { Style() { } public static Style Fill { get; } = new Style(); public static Style Stroke { get; } = new Style(); public static Style FillAndStroke { get; } = new Style(); }
		public sealed class Align : Java.Lang.Object { Align() { } public static Align Left { get; } = new Align(); public static Align Center { get; } = new Align(); public static Align Right { get; } = new Align(); }
		public sealed class Cap : Java.Lang.Object { Cap() { } public static Cap Butt { get; } = new Cap(); public static Cap Round { get; } = new Cap(); public static Cap Square { get; } = new Cap(); }
		public sealed class Join : Java.Lang.Object { Join() { } public static Join Miter { get; } = new Join(); public static Join Round { get; } = new Join(); public static Join Bevel { get; } = new Join(); }
	}

	// Drawing calls are accepted and dropped (no renderer); the canvas knows its size.
	public class Canvas : Java.Lang.Object
	{
		int saves;
		public Canvas() { }
		public Canvas(Bitmap bitmap) { Width = bitmap.Width; Height = bitmap.Height; }
		public virtual int Width { get; }
		public virtual int Height { get; }
		public virtual int Save() => ++saves;
		public virtual void Restore() { if (saves == 0) throw new Java.Lang.IllegalStateException("Underflow in restore"); saves--; }
		public virtual void RestoreToCount(int saveCount) { saves = saveCount - 1; }
		public virtual void Rotate(float degrees) { }
		public virtual void Rotate(float degrees, float px, float py) { }
		public virtual void Translate(float dx, float dy) { }
		public virtual void Scale(float sx, float sy) { }
		/// <summary>
		/// Clipping always reports true here. Android returns false when the clip becomes empty.
		/// </summary>
		public virtual bool ClipRect(Rect rect) => true;
		public virtual bool ClipRect(RectF rect) => true;
		public virtual bool ClipPath(Path path) => true;
		public virtual void DrawARGB(int a, int r, int g, int b) { }
		public virtual void DrawColor(Color color) { }
		public virtual void DrawColor(Color color, PorterDuff.Mode mode) { }
		public virtual void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
		public virtual void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
		public virtual void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint) { }
		public virtual void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
		public virtual void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { }
		public virtual void DrawCircle(float cx, float cy, float radius, Paint paint) { }
		public virtual void DrawOval(RectF oval, Paint paint) { }
		public virtual void DrawPath(Path path, Paint paint) { }
		public virtual void DrawRect(Rect r, Paint paint) { }
		public virtual void DrawRect(RectF rect, Paint paint) { }
		public virtual void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
		public virtual void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
		public virtual void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
		public virtual void DrawText(string text, float x, float y, Paint paint) { }
		public virtual void DrawText(string text, int start, int end, float x, float y, Paint paint) { }
		public virtual void DrawPaint(Paint paint) { }
	}

	// A bitmap keeps its size, config and pixels; encoded images keep their bytes (Compress writes them back) and their size when the header tells it
	// (and their pixels when they are an uncompressed 32-bit BMP).
	public sealed class Bitmap : Java.Lang.Object
	{
		int[] pixels;
		internal byte[] Encoded;
		Config config;

		internal Bitmap(int width, int height, Config config, bool mutable) { Width = width; Height = height; this.config = config; IsMutable = mutable; }
		internal int[] Pixels => pixels ?? (pixels = new int[Math.Max(0, Width * Height)]);

		public int Width { get; }
		public int Height { get; }
		public bool IsMutable { get; }
		public bool IsRecycled { get; private set; }
		/// <summary>
		/// This counts four bytes per pixel for any config. In Android, Rgb565 and Argb4444 use
		/// two.
		/// </summary>
		public int ByteCount => Width * Height * 4;
		public Config GetConfig() => config;
		/// <summary>
		/// Always true in this stub. Android reports false for a config without alpha, such as
		/// Rgb565.
		/// </summary>
		public bool HasAlpha => true;
		/// <summary>
		/// After Recycle, reads and writes get a new zeroed pixel array. Android throws
		/// IllegalStateException when a recycled bitmap is used this way.
		/// </summary>
		public void Recycle() { IsRecycled = true; pixels = null; }
		public int GetPixel(int x, int y) => Pixels[y * Width + x];
		public void SetPixel(int x, int y, Color color) { Check(); Pixels[y * Width + x] = color; }
		public void EraseColor(Color c) { Check(); Array.Fill(Pixels, (int)c); }
		public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			for (var row = 0; row < height; row++) Array.Copy(Pixels, (y + row) * Width + x, pixels, offset + row * stride, width);
		}
		public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			Check();
			for (var row = 0; row < height; row++) Array.Copy(pixels, offset + row * stride, Pixels, (y + row) * Width + x, width);
		}
		void Check() { if (!IsMutable) throw new Java.Lang.IllegalStateException("Immutable bitmap"); }

		// Writes the original encoded bytes when the bitmap came from an image file, else an uncompressed BMP of the pixels.
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			// Format and quality are ignored: stored bytes are written unchanged, and pixels are
			// written as BMP. Android encodes to the requested format.
			if (Encoded != null) { stream.Write(Encoded, 0, Encoded.Length); return true; }
			var w = new BinaryWriter(stream);
			w.Write((byte)'B'); w.Write((byte)'M'); w.Write(54 + ByteCount); w.Write(0); w.Write(54);
			w.Write(40); w.Write(Width); w.Write(-Height); w.Write((short)1); w.Write((short)32); w.Write(0); w.Write(ByteCount); w.Write(2835); w.Write(2835); w.Write(0); w.Write(0);
			foreach (var p in Pixels) w.Write(p);
			w.Flush();
			return true;
		}
		public Bitmap Copy(Config config, bool isMutable)
		{
			var b = new Bitmap(Width, Height, config, isMutable) { Encoded = Encoded };
			if (pixels != null) b.pixels = (int[])pixels.Clone();
			return b;
		}
		public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, config, true);
		public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config) { var b = new Bitmap(width, height, config, false); b.pixels = (int[])colors.Clone(); return b; }
		public static Bitmap CreateBitmap(Bitmap source) => source;
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
		{
			if (x + width > source.Width || y + height > source.Height) throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width()");
			var b = new Bitmap(width, height, source.config, false);
			b.pixels = new int[width * height];
			source.GetPixels(b.pixels, 0, width, x, y, width, height);
			return b;
		}
		// The matrix is not applied (no drawing maths): the cut-out keeps its size.
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => CreateBitmap(source, x, y, width, height);
		/// <summary>
		/// The filter flag is ignored, and each target pixel takes the nearest source pixel;
		/// scaling a width of 4 to 2 reads source columns 0 and 2. Android smooths the result when
		/// filter is true.
		/// </summary>
		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			var b = new Bitmap(dstWidth, dstHeight, src.config, true);
			for (var y = 0; y < dstHeight; y++)
				for (var x = 0; x < dstWidth; x++) b.Pixels[y * dstWidth + x] = src.GetPixel(x * src.Width / dstWidth, y * src.Height / dstHeight);
			return b;
		}
		public sealed class Config : Java.Lang.Object
		{
			readonly string name;
			Config(string name) { this.name = name; }
			public static Config Alpha8 { get; } = new Config("ALPHA_8");
			public static Config Rgb565 { get; } = new Config("RGB_565");
			public static Config Argb4444 { get; } = new Config("ARGB_4444");
			public static Config Argb8888 { get; } = new Config("ARGB_8888");
			public override string ToString() => name;
		}
		public sealed class CompressFormat : Java.Lang.Object
		{
			CompressFormat() { }
			public static CompressFormat Jpeg { get; } = new CompressFormat();
			public static CompressFormat Png { get; } = new CompressFormat();
			public static CompressFormat Webp { get; } = new CompressFormat();
		}
	}

	public class BitmapFactory : Java.Lang.Object
	{
		public class Options : Java.Lang.Object
		{
			public int InSampleSize { get; set; } public bool InJustDecodeBounds { get; set; } public int OutWidth { get; set; } public int OutHeight { get; set; }
			public bool InMutable { get; set; } public Bitmap.Config InPreferredConfig { get; set; } public bool InPurgeable { get; set; } public bool InDither { get; set; } public string OutMimeType { get; set; }
		}

		// Reads the size from a PNG, JPEG, GIF or BMP header; pixels are not decoded. Not an image: null, as Android returns.
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			if (data == null || length < 24) return null;
			int w = 0, h = 0;
			var d = new ReadOnlySpan<byte>(data, offset, length);
			if (d[0] == 0x89 && d[1] == 'P') { w = BE(d, 16); h = BE(d, 20); }
			else if (d[0] == 'G' && d[1] == 'I') { w = d[6] | d[7] << 8; h = d[8] | d[9] << 8; }
			else if (d[0] == 'B' && d[1] == 'M') { w = BitConverter.ToInt32(d.Slice(18, 4)); h = Math.Abs(BitConverter.ToInt32(d.Slice(22, 4))); }
			else if (d[0] == 0xFF && d[1] == 0xD8)
			{
				for (var i = 2; i + 9 < d.Length;)
				{
					if (d[i] != 0xFF) { i++; continue; }
					var marker = d[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) { h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8]; break; }
					i += 2 + (d[i + 2] << 8 | d[i + 3]);
				}
			}
			else return null;
			// Any sample size is applied exactly here, so 3 turns a width of 300 into 100. Android
			// rounds the sample size down to a power of two, so 3 acts as 2.
			var sample = Math.Max(1, opts?.InSampleSize ?? 1);
			w /= sample; h /= sample;
			if (opts != null) { opts.OutWidth = w; opts.OutHeight = h; if (opts.InJustDecodeBounds) return null; }
			// The config is always Argb8888, whatever InPreferredConfig asks, and OutMimeType is
			// never set. Android fills OutMimeType when it reads the header.
			var b = new Bitmap(w, h, Bitmap.Config.Argb8888, opts?.InMutable ?? false) { Encoded = new byte[length] };
			Array.Copy(data, offset, b.Encoded, 0, length);
			// An uncompressed 32-bit BMP (as Compress writes) also gives its pixels.
			if (d[0] == 'B' && sample == 1 && d.Length >= 54 && BitConverter.ToInt16(d.Slice(28, 2)) == 32 && BitConverter.ToInt32(d.Slice(30, 4)) == 0)
			{
				var start = BitConverter.ToInt32(d.Slice(10, 4));
				var topDown = BitConverter.ToInt32(d.Slice(22, 4)) < 0;
				for (var y = 0; y < h && start + (y + 1) * w * 4 <= d.Length; y++)
					for (var x = 0; x < w; x++) b.Pixels[(topDown ? y : h - 1 - y) * w + x] = BitConverter.ToInt32(d.Slice(start + (y * w + x) * 4, 4));
			}
			return b;
		}
		static int BE(ReadOnlySpan<byte> d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);
		public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
		public static Bitmap DecodeFile(string pathName, Options opts) { if (!File.Exists(pathName)) return null; var b = File.ReadAllBytes(pathName); return DecodeByteArray(b, 0, b.Length, opts); }
		public static Bitmap DecodeStream(Stream @is) => DecodeStream(@is, null, null);
		public static Bitmap DecodeStream(Stream @is, Rect outPadding, Options opts) { var m = new MemoryStream(); @is.CopyTo(m); return DecodeByteArray(m.ToArray(), 0, (int)m.Length, opts); }
		// Drawable resources are not decoded: a 1x1 bitmap stands for them.
		public static Bitmap DecodeResource(Content.Res.Resources res, int id) => DecodeResource(res, id, null);
		public static Bitmap DecodeResource(Content.Res.Resources res, int id, Options opts) => new Bitmap(1, 1, Bitmap.Config.Argb8888, false);
	}

	public sealed class Rect : Java.Lang.Object
	{
		public Rect() { }
		public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }
		public Rect(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
		public int Left { get; set; } public int Top { get; set; } public int Right { get; set; } public int Bottom { get; set; }
		public int Width() => Right - Left;
		public int Height() => Bottom - Top;
		public int CenterX() => (Left + Right) >> 1;
		public int CenterY() => (Top + Bottom) >> 1;
		public float ExactCenterX() => (Left + Right) * 0.5f;
		public float ExactCenterY() => (Top + Bottom) * 0.5f;
		public bool IsEmpty => Left >= Right || Top >= Bottom;
		public bool Contains(int x, int y) => Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
		public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public void Offset(int dx, int dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
		public void Inset(int dx, int dy) { Left += dx; Right -= dx; Top += dy; Bottom -= dy; }
		public override bool Equals(object obj) => obj is Rect r && r.Left == Left && r.Top == Top && r.Right == Right && r.Bottom == Bottom;
		public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
		public override string ToString() => "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")";
	}
	public class RectF : Java.Lang.Object
	{
		public RectF() { }
		public RectF(float left, float top, float right, float bottom) { Set(left, top, right, bottom); }
		public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
		public float Left { get; set; } public float Top { get; set; } public float Right { get; set; } public float Bottom { get; set; }
		public float Width() => Right - Left;
		public float Height() => Bottom - Top;
		public float CenterX() => (Left + Right) * 0.5f;
		public float CenterY() => (Top + Bottom) * 0.5f;
		public bool Contains(float x, float y) => Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
		public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public void Inset(float dx, float dy) { Left += dx; Right -= dx; Top += dy; Bottom -= dy; }
	}
	public class Point : Java.Lang.Object { public Point() { } public Point(int x, int y) { X = x; Y = y; } public int X { get; set; } public int Y { get; set; } }
	public class PointF : Java.Lang.Object { public PointF() { } public PointF(float x, float y) { X = x; Y = y; } public float X { get; set; } public float Y { get; set; } }

	/// <summary>
	/// The path records no geometry: every shape call is dropped and only the fill type is kept,
	/// unlike Android.
	/// </summary>
	public class Path : Java.Lang.Object
	{
		public Path() { }
		public virtual void MoveTo(float x, float y) { }
		public virtual void LineTo(float x, float y) { }
		public virtual void QuadTo(float x1, float y1, float x2, float y2) { }
		public virtual void ArcTo(RectF oval, float startAngle, float sweepAngle) { }
		public virtual void Close() { }
		public virtual void Reset() { }
		public virtual void AddCircle(float x, float y, float radius, Direction dir) { }
		public virtual void AddRect(RectF rect, Direction dir) { }
		public virtual void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { }
		public virtual FillType GetFillType() => fillType;
		FillType fillType = FillType.Winding;
		public virtual void SetFillType(FillType ft) { fillType = ft; }
		public sealed class Direction : Java.Lang.Object { Direction() { } public static Direction Cw { get; } = new Direction(); public static Direction Ccw { get; } = new Direction(); }
		public sealed class FillType : Java.Lang.Object { FillType() { } public static FillType Winding { get; } = new FillType(); public static FillType EvenOdd { get; } = new FillType(); }
	}

	/// <summary>
	/// The matrix holds no transform: setters do nothing, and the post and pre calls just return
	/// true. Android updates its values on each of these calls.
	/// </summary>
	public class Matrix : Java.Lang.Object
	{
		public Matrix() { }
		public virtual void Reset() { }
		public virtual void SetRotate(float degrees) { }
		public virtual void SetRotate(float degrees, float px, float py) { }
		public virtual void SetScale(float sx, float sy) { }
		public virtual void SetTranslate(float dx, float dy) { }
		public virtual bool PostRotate(float degrees) => true;
		public virtual bool PostScale(float sx, float sy) => true;
		public virtual bool PostTranslate(float dx, float dy) => true;
		public virtual bool PreScale(float sx, float sy) => true;
	}

	public class PorterDuff : Java.Lang.Object
	{
		public sealed class Mode : Java.Lang.Object
		{
			Mode() { }
			public static Mode Clear { get; } = new Mode(); public static Mode Src { get; } = new Mode(); public static Mode Dst { get; } = new Mode();
			public static Mode SrcOver { get; } = new Mode(); public static Mode DstOver { get; } = new Mode(); public static Mode SrcIn { get; } = new Mode();
			public static Mode DstIn { get; } = new Mode(); public static Mode SrcOut { get; } = new Mode(); public static Mode DstOut { get; } = new Mode();
			public static Mode SrcAtop { get; } = new Mode(); public static Mode DstAtop { get; } = new Mode(); public static Mode Xor { get; } = new Mode();
			public static Mode Multiply { get; } = new Mode(); public static Mode Screen { get; } = new Mode();
		}
	}
	public class Xfermode : Java.Lang.Object { }
	public class PorterDuffXfermode : Xfermode { public PorterDuffXfermode(PorterDuff.Mode mode) { Mode = mode; } public PorterDuff.Mode Mode { get; } }
	public class ColorFilter : Java.Lang.Object { }
	public class PorterDuffColorFilter : ColorFilter { public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; } public Color Color { get; } public PorterDuff.Mode Mode { get; } }
	public class Shader : Java.Lang.Object { public enum TileMode { Clamp = 0, Repeat = 1, Mirror = 2 } }
	public class BitmapShader : Shader { public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY) { } }
	public class LinearGradient : Shader { public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile) { } }

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
	public class Typeface : Java.Lang.Object
	{
		Typeface(string family, TypefaceStyle style) { Family = family; Style = style; }
		public string Family { get; }
		public TypefaceStyle Style { get; }
		public bool IsBold => (Style & TypefaceStyle.Bold) != 0;
		public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);
		public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);
		public static Typeface SansSerif { get; } = Default;
		public static Typeface Monospace { get; } = new Typeface("monospace", TypefaceStyle.Normal);
		public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Family ?? "sans-serif", style);
		public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);
		/// <summary>
		/// The font file is only opened, not read, and the typeface takes the asset path as its
		/// family name. Android loads the font from the file.
		/// </summary>
		public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path) { using (mgr.Open(path)) return new Typeface(path, TypefaceStyle.Normal); }
	}

	public enum Format { Unknown = 0, Translucent = -3, Transparent = -2, Opaque = -1 }
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		Rect bounds = new Rect();
		protected Drawable() { }
		protected Drawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		// The drawable resource it stands for (0 when made in code).
		public int ResourceId { get; set; }
		public virtual Rect Bounds { get => bounds; set { bounds = value; OnBoundsChange(value); } }
		public virtual int IntrinsicHeight => -1;
		public virtual int IntrinsicWidth => -1;
		public virtual int Alpha { get; set; } = 255;
		public abstract int Opacity { get; }
		public abstract void Draw(Canvas canvas);
		public abstract void SetAlpha(int alpha);
		public abstract void SetColorFilter(ColorFilter colorFilter);
		public void SetColorFilter(Color color, PorterDuff.Mode mode) => SetColorFilter(new PorterDuffColorFilter(color, mode));
		public virtual void ClearColorFilter() => SetColorFilter(null);
		public virtual void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);
		public Rect CopyBounds() => new Rect(bounds);
		public virtual void InvalidateSelf() { }
		public virtual Drawable Mutate() => this;
		public virtual bool SetVisible(bool visible, bool restart) => true;
		public virtual Drawable Current => this;
		protected virtual void OnBoundsChange(Rect bounds) { }
		public static Drawable CreateFromPath(string pathName) { var b = BitmapFactory.DecodeFile(pathName); return b == null ? null : new BitmapDrawable(b); }
		public static Drawable CreateFromStream(System.IO.Stream @is, string srcName) { var b = BitmapFactory.DecodeStream(@is); return b == null ? null : new BitmapDrawable(b); }
	}
	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable() { }
		public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
		public BitmapDrawable(Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
		public override int IntrinsicWidth => Bitmap?.Width ?? -1;
		public override int IntrinsicHeight => Bitmap?.Height ?? -1;
		/// <summary>
		/// Translucent is reported whatever the bitmap holds, and colour filters are dropped.
		/// Android checks the bitmap's alpha and applies the filter when drawing.
		/// </summary>
		public override int Opacity => (int)Format.Translucent;
		public override void Draw(Canvas canvas) { }
		public override void SetAlpha(int alpha) { Alpha = alpha; }
		public override void SetColorFilter(ColorFilter colorFilter) { }
	}
	public class ColorDrawable : Drawable
	{
		public ColorDrawable() { }
		public ColorDrawable(Color color) { Color = color; }
		public virtual Color Color { get; set; }
		public override int Opacity => Color.A == 255 ? (int)Format.Opaque : Color.A == 0 ? (int)Format.Transparent : (int)Format.Translucent;
		public override void Draw(Canvas canvas) { }
		public override void SetAlpha(int alpha) { Color = new Color(Color.R, Color.G, Color.B, alpha); }
		public override void SetColorFilter(ColorFilter colorFilter) { }
	}
	public class ShapeDrawable : Drawable
	{
		public ShapeDrawable() { }
		public ShapeDrawable(Shapes.Shape s) { Shape = s; }
		public Shapes.Shape Shape { get; set; }
		public Paint Paint { get; } = new Paint();
		public override int Opacity => (int)Format.Translucent;
		public override void Draw(Canvas canvas) { }
		public override void SetAlpha(int alpha) { Paint.Alpha = alpha; }
		public override void SetColorFilter(ColorFilter colorFilter) { }
		/// <summary>
		/// Intrinsic sizes given here are dropped, so IntrinsicWidth and IntrinsicHeight stay -1.
		/// Android reports the values set.
		/// </summary>
		public void SetIntrinsicWidth(int width) { }
		public void SetIntrinsicHeight(int height) { }
	}
	public class GradientDrawable : Drawable
	{
		public GradientDrawable() { }
		public virtual Color Color { get; private set; }
		public virtual void SetColor(Color argb) { Color = argb; }
		public virtual void SetColor(int argb) { Color = new Color(argb); }
		/// <summary>
		/// Stroke, corner radius and shape are dropped, and only the colour is kept, unlike
		/// Android.
		/// </summary>
		public virtual void SetStroke(int width, Color color) { }
		public virtual void SetCornerRadius(float radius) { }
		public virtual void SetShape(ShapeType shape) { }
		public override int Opacity => (int)Format.Translucent;
		public override void Draw(Canvas canvas) { }
		public override void SetAlpha(int alpha) { }
		public override void SetColorFilter(ColorFilter colorFilter) { }
	}
	public enum ShapeType { Rectangle = 0, Oval = 1, Line = 2, Ring = 3 }
	public class AnimationDrawable : Drawable
	{
		public bool IsRunning { get; private set; }
		/// <summary>
		/// Start only sets IsRunning, and no frames are stepped, unlike Android's frame-by-frame
		/// animation.
		/// </summary>
		public void Start() { IsRunning = true; }
		public void Stop() { IsRunning = false; }
		public override int Opacity => (int)Format.Translucent;
		public override void Draw(Canvas canvas) { }
		public override void SetAlpha(int alpha) { }
		public override void SetColorFilter(ColorFilter colorFilter) { }
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public abstract class Shape : Java.Lang.Object { public virtual void Draw(Canvas canvas, Paint paint) { } public virtual void Resize(float width, float height) { Width = width; Height = height; } public float Width { get; private set; } public float Height { get; private set; } }
	public class RectShape : Shape { public RectShape() { } }
	public class OvalShape : RectShape { public OvalShape() { } }
	/// <summary>
	/// The radii and inset are ignored here, unlike Android, which rounds the corners with them.
	/// </summary>
	public class RoundRectShape : RectShape { public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii) { } }
}
