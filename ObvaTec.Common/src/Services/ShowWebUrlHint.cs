/*
 * Carries a url and a title. Both are set by the constructor and can still be written afterwards.
 */
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.Common.Services
{
	public class ShowWebUrlHint : MvxPresentationHint
	{

        public ShowWebUrlHint(string url, string title)
        {
            Url = url;
			Title = title;
        }

        public string Url { get; set; }

		public string Title { get; set; }
	}
}
