/*
 * Three MvvmCross converters turn a decision-tree Answer into the look of its button. One gives
 * the background colour parsed from the answer's hex colour string, one gives the label from its
 * name, and one picks black or white text by how bright that background is. All three return null
 * when the answer is null, and the colour converters also return null when its colour is null.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Plugins.Color;
using Cirrious.CrossCore.UI;
using ObvaTec.Common.Model.DecisionTrees;

namespace Diabetes.Touch.ValueConverters
{
	public class AnswerButtonColorValueConverter: MvxColorValueConverter
	{
		protected override  MvxColor  Convert (object value, object parameter, CultureInfo culture)
		{
			Answer answer = (Answer)value;

			if (answer != null && answer.color != null) {
				// The leading '#' is dropped and the rest is read as hex, so a string that is not
				// hex makes int.Parse throw.
				int color = int.Parse (answer.color.Replace ("#", ""), System.Globalization.NumberStyles.HexNumber);

				return new MvxColor ((color  & 0xFF0000) >> 16, (color & 0x00FF00) >> 8, color & 0x0000FF);
			}

			return null;

		}
	}

	public class AnswerButtonTextValueConverter: MvxValueConverter <Answer, string>
	{
		protected override string Convert (Answer value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value != null) {
				return value.name;
			}

			return null;
		}

	}


	public class AnswerButtonTextColorValueConverter: MvxColorValueConverter
	{
		protected override  MvxColor  Convert (object value, object parameter, CultureInfo culture)
		{
			Answer answer = (Answer)value;

			if (answer != null && answer.color != null) {
				int color = int.Parse (answer.color.Replace ("#", ""), System.Globalization.NumberStyles.HexNumber);
			
				// Weighted brightness is sqrt(.241R² + .691G² + .068B²). For #1E90FF (30,144,255)
				// it is about 137.7, cast to 137, which is above 130, so the text is black.
				int Rgb = (int)Math.Sqrt((((color  & 0xFF0000) >> 16) * ((color  & 0xFF0000) >> 16) * .241) + (((color & 0x00FF00) >> 8) *((color & 0x00FF00) >> 8) * .691) +
				          ((color & 0x0000FF) * (color & 0x0000FF) * .068));

				if(Rgb<=130)
				return new MvxColor (255, 255, 255);
				else return new MvxColor (0, 0, 0);

			}

			return null;

		}

	}
}
