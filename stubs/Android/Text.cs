// Stand-in for Mono.Android (Android.Util, Android.Text): log to the console, Base64, metrics, and the text types (spans, watchers, key listeners, HTML to plain text).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Runtime;
using Android.Views;

namespace Android.Util
{
	public class AndroidException : Java.Lang.Exception { public AndroidException() { } public AndroidException(string message) : base(message) { } }

	public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

	// Log lines go to Console.Error (as "D/tag: message") when Enabled, and are kept in Lines for the host.
	public sealed class Log : Java.Lang.Object
	{
		public static bool Enabled { get; set; }
		public static readonly List<string> Lines = new List<string>();
		static int Write(LogPriority p, string tag, string msg)
		{
			var line = "VDIWEA"[(int)p - 2] + "/" + tag + ": " + msg;
			lock (Lines) { Lines.Add(line); if (Lines.Count > 2000) Lines.RemoveAt(0); }
			if (Enabled) Console.Error.WriteLine(line);
			return line.Length;
		}
		public static int Verbose(string tag, string msg) => Write(LogPriority.Verbose, tag, msg);
		public static int Debug(string tag, string msg) => Write(LogPriority.Debug, tag, msg);
		public static int Debug(string tag, string format, params object[] args) => Write(LogPriority.Debug, tag, string.Format(format, args));
		public static int Info(string tag, string msg) => Write(LogPriority.Info, tag, msg);
		public static int Info(string tag, string format, params object[] args) => Write(LogPriority.Info, tag, string.Format(format, args));
		public static int Warn(string tag, string msg) => Write(LogPriority.Warn, tag, msg);
		public static int Error(string tag, string msg) => Write(LogPriority.Error, tag, msg);
		public static int Error(string tag, string format, params object[] args) => Write(LogPriority.Error, tag, string.Format(format, args));
		public static int Error(string tag, Java.Lang.Throwable tr, string msg) => Write(LogPriority.Error, tag, msg + "\n" + tr);
		public static int WriteLine(LogPriority priority, string tag, string msg) => Write(priority, tag, msg);
		/// <summary>
		/// Always true in this stub, so every level is written; on Android a tag's default level is
		/// Info, which makes Verbose and Debug not loggable unless that level is lowered.
		/// </summary>
		public static bool IsLoggable(string tag, LogPriority level) => true;
	}

	public enum DisplayMetricsDensity { Low = 120, Medium = 160, Default = 160, Tv = 213, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640 }
	public class DisplayMetrics : Java.Lang.Object
	{
		public DisplayMetrics() { }
		public int HeightPixels { get; set; } public int WidthPixels { get; set; } public float Xdpi { get; set; } public float Ydpi { get; set; }
		public float Density { get; set; } public float ScaledDensity { get; set; } public DisplayMetricsDensity DensityDpi { get; set; }
		public void SetToDefaults() { Density = 1; ScaledDensity = 1; DensityDpi = DisplayMetricsDensity.Default; }
	}

	[Flags] public enum Base64Flags { Default = 0, NoPadding = 1, NoWrap = 2, Crlf = 4, UrlSafe = 8, NoClose = 16 }
	public class Base64 : Java.Lang.Object
	{
		public static byte[] Decode(string str, Base64Flags flags)
		{
			var s = Regex.Replace(str ?? "", @"\s", "");
			if ((flags & Base64Flags.UrlSafe) != 0) s = s.Replace('-', '+').Replace('_', '/');
			s = s.PadRight(s.Length + (4 - s.Length % 4) % 4, '=');
			try { return Convert.FromBase64String(s); }
			catch (FormatException) { throw new Java.Lang.IllegalArgumentException("bad base-64"); }
		}
		public static byte[] Decode(byte[] input, Base64Flags flags) => Decode(System.Text.Encoding.ASCII.GetString(input), flags);
		// Android wraps lines at 76 characters unless NoWrap.
		public static string EncodeToString(byte[] input, Base64Flags flags)
		{
			var s = Convert.ToBase64String(input);
			if ((flags & Base64Flags.UrlSafe) != 0) s = s.Replace('+', '-').Replace('/', '_');
			if ((flags & Base64Flags.NoPadding) != 0) s = s.TrimEnd('=');
			if ((flags & Base64Flags.NoWrap) == 0 && s.Length > 0)
				s = string.Join((flags & Base64Flags.Crlf) != 0 ? "\r\n" : "\n", Enumerable.Range(0, (s.Length + 75) / 76).Select(i => s.Substring(i * 76, Math.Min(76, s.Length - i * 76)))) + ((flags & Base64Flags.Crlf) != 0 ? "\r\n" : "\n");
			return s;
		}
		public static byte[] Encode(byte[] input, Base64Flags flags) => System.Text.Encoding.ASCII.GetBytes(EncodeToString(input, flags));
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip: return value * metrics.Density;
				case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
				case ComplexUnitType.Pt: return value * metrics.Xdpi / 72;
				case ComplexUnitType.In: return value * metrics.Xdpi;
				case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
				default: return value;
			}
		}
	}

	public class SparseBooleanArray : Java.Lang.Object
	{
		readonly SortedDictionary<int, bool> map = new SortedDictionary<int, bool>();
		public virtual bool Get(int key) => map.TryGetValue(key, out var v) && v;
		public virtual bool Get(int key, bool valueIfKeyNotFound) => map.TryGetValue(key, out var v) ? v : valueIfKeyNotFound;
		public virtual void Put(int key, bool value) { map[key] = value; }
		public virtual void Delete(int key) { map.Remove(key); }
		public virtual void Clear() { map.Clear(); }
		public virtual int Size() => map.Count;
		public virtual int KeyAt(int index) => map.Keys.ElementAt(index);
		public virtual bool ValueAt(int index) => map.Values.ElementAt(index);
	}
	public class SparseArray : Java.Lang.Object
	{
		readonly SortedDictionary<int, Java.Lang.Object> map = new SortedDictionary<int, Java.Lang.Object>();
		public virtual Java.Lang.Object Get(int key) => map.TryGetValue(key, out var v) ? v : null;
		public virtual void Put(int key, Java.Lang.Object value) { map[key] = value; }
		public virtual void Remove(int key) { map.Remove(key); }
		public virtual int Size() => map.Count;
	}
}

namespace Android.Text
{
	public interface ISpanned : Java.Lang.ICharSequence { }
	public interface IEditable : Java.Lang.ICharSequence
	{
		IEditable Append(string text); IEditable Insert(int where, string text); IEditable Delete(int st, int en); IEditable Replace(int st, int en, string text); void Clear();
	}
	public interface ITextWatcher : IJavaObject
	{
		void AfterTextChanged(IEditable s); void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after); void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}
	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
		public IEditable Editable { get; }
	}

	[Flags]
	public enum InputTypes
	{
		Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, TextFlagCapCharacters = 4096, TextFlagCapWords = 8192, TextFlagCapSentences = 16384,
		TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288, TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationPersonName = 96, TextVariationPassword = 128,
		TextVariationVisiblePassword = 144, NumberFlagSigned = 4096, NumberFlagDecimal = 8192, NumberVariationPassword = 16, DatetimeVariationDate = 16, DatetimeVariationTime = 32
	}
	[Flags] public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34 }

	// Text with spans (the spans are kept, not drawn).
	public class SpannableString : Java.Lang.Object, ISpanned
	{
		readonly string text;
		readonly List<(Java.Lang.Object what, int start, int end)> spans = new List<(Java.Lang.Object, int, int)>();
		public SpannableString(string source) { text = source ?? ""; }
		public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString()) { }
		/// <summary>
		/// The flags are ignored; only the object and its range are kept.
		/// </summary>
		public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { spans.Add((what, start, end)); }
		public void RemoveSpan(Java.Lang.Object what) { spans.RemoveAll(s => s.what == what); }
		public T[] GetSpans<T>(int start, int end) where T : Java.Lang.Object => spans.Where(s => s.start < end && s.end > start).Select(s => s.what).OfType<T>().ToArray();
		public int Length() => text.Length;
		public char CharAt(int index) => text[index];
		public IEnumerator<char> GetEnumerator() => text.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		public override string ToString() => text;
	}
	/// <summary>
	/// Unlike Android's builder, this one is immutable: it has no Append, Insert or Replace, only
	/// the text given to its constructor.
	/// </summary>
	public class SpannableStringBuilder : SpannableString { public SpannableStringBuilder(string text) : base(text) { } }

	// HTML is turned into its plain text (tags dropped, <br>/<p> as new lines, entities decoded).
	public class Html : Java.Lang.Object
	{
		public static ISpanned FromHtml(string source)
		{
			var s = Regex.Replace(source ?? "", @"<\s*br\s*/?>", "\n", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"</\s*p\s*>", "\n\n", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"<[^>]*>", "");
			return new SpannableString(WebUtility.HtmlDecode(s).TrimEnd('\n'));
		}
		/// <summary>
		/// The flags are ignored, so every mode gives the same plain text.
		/// </summary>
		public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);
		public static string ToHtml(ISpanned text) => WebUtility.HtmlEncode(text?.ToString() ?? "").Replace("\n", "<br>");
	}
	public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

	public class TextUtils : Java.Lang.Object
	{
		public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
		public static string Join(string delimiter, System.Collections.IEnumerable tokens) => string.Join(delimiter, tokens.Cast<object>());
		public enum TruncateAt { Start = 0, Middle = 1, End = 2, Marquee = 3 }
	}
	public class TextPaint : Graphics.Paint { public TextPaint() { } public Graphics.Color LinkColor { get; set; } }
}

namespace Android.Text.Method
{
	public interface IKeyListener : IJavaObject { InputTypes InputType { get; } }
	public interface IMovementMethod : IJavaObject { }
	public interface ITransformationMethod : IJavaObject { }
	// Accepts only the given characters (as the field's key listener).
	public class DigitsKeyListener : Java.Lang.Object, IKeyListener
	{
		DigitsKeyListener(string accepted, InputTypes type) { Accepted = accepted; InputType = type; }
		public string Accepted { get; }
		public InputTypes InputType { get; }
		public bool Accepts(string text) => text.All(c => Accepted.IndexOf(c) >= 0);
		public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener(accepted, InputTypes.ClassNumber);
		public static DigitsKeyListener GetInstance(bool sign, bool @decimal)
			=> new DigitsKeyListener("0123456789" + (sign ? "-+" : "") + (@decimal ? "." : ""), InputTypes.ClassNumber | (sign ? InputTypes.NumberFlagSigned : 0) | (@decimal ? InputTypes.NumberFlagDecimal : 0));
	}
	/// <summary>
	/// These movement and transformation methods are markers only, so no link clicks, scrolling or
	/// password masking happen in this stub.
	/// </summary>
	public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { public static IMovementMethod Instance { get; } = new LinkMovementMethod(); }
	public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { public ScrollingMovementMethod() { } public static IMovementMethod Instance { get; } = new ScrollingMovementMethod(); }
	public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod { public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod(); }
	public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod { public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod(); }
}

namespace Android.Text.Style
{
	public abstract class CharacterStyle : Java.Lang.Object { public virtual void UpdateDrawState(TextPaint tp) { } }
	public abstract class ClickableSpan : CharacterStyle { public abstract void OnClick(View widget); }
	public class ForegroundColorSpan : CharacterStyle { public ForegroundColorSpan(Graphics.Color color) { ForegroundColor = color; } public Graphics.Color ForegroundColor { get; } }
	public class StyleSpan : CharacterStyle { public StyleSpan(Graphics.TypefaceStyle style) { Style = style; } public Graphics.TypefaceStyle Style { get; } }
	public class UnderlineSpan : CharacterStyle { }
}
