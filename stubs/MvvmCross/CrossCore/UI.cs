// Stand-in for MvvmCross 3 (Cirrious.CrossCore.UI): the portable colour value and named colours. Own code written from the callers.
namespace Cirrious.CrossCore.UI
{
	/// <summary>An ARGB colour; a class, since callers compare it with null.</summary>
	public class MvxColor
	{
		public MvxColor(int argb)
			: this((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, (argb >> 24) & 0xFF)
		{
		}

		public MvxColor(uint argb)
			: this(unchecked((int)argb))
		{
		}

		public MvxColor(int rgb, int alpha)
			: this((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF, alpha)
		{
		}

		public MvxColor(int red, int green, int blue)
			: this(red, green, blue, 255)
		{
		}

		public MvxColor(int red, int green, int blue, int alpha)
		{
			R = red & 0xFF;
			G = green & 0xFF;
			B = blue & 0xFF;
			A = alpha & 0xFF;
		}

		public int R { get; private set; }
		public int G { get; private set; }
		public int B { get; private set; }
		public int A { get; private set; }

		public int ARGB
		{
			get { return (A << 24) | (R << 16) | (G << 8) | B; }
		}

		public override string ToString()
		{
			return string.Format("#{0:X8}", ARGB);
		}
	}

	public static class MvxColors
	{
		public static readonly MvxColor Green = new MvxColor(0, 128, 0);
		public static readonly MvxColor Red = new MvxColor(255, 0, 0);
		public static readonly MvxColor White = new MvxColor(255, 255, 255);
		public static readonly MvxColor Yellow = new MvxColor(255, 255, 0);
		public static readonly MvxColor Pink = new MvxColor(255, 192, 203);
	}
}
