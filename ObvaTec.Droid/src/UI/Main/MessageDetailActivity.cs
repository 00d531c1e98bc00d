/*
 * Shows the text of one message. After the layout is set, it reads Message.MessageText. Text that
 * holds literal backslash-n pairs is turned into plain text with real line breaks. Any other text
 * is parsed as HTML into styled text.
 */
namespace ObvaTec.Droid.UI.Main
{
    using System;

    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Text;
    using Android.Views;
    using Android.Widget;

    using Cirrious.MvvmCross.ViewModels;

    using ObvaTec.Common.Services;
    using ObvaTec.Common.ViewModels;
    using ObvaTec.Common.Utils;

    [MvxViewFor(typeof(MessageDetailViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MessageDetailActivity : BaseActivity
    {
        public MessageDetailViewModel MessageDetailViewModel
        {
            get
            {
                return this.ViewModel.GetCastViewModelSafely<MessageDetailViewModel>(typeof(MessageDetailViewModel));
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.RegisterWithPresenter();
			this.SetContentView(Resource.Layout.message_detail_view);

			TextView detailText = FindViewById<TextView>(Resource.Id.message_detail_read);
            // For null, empty or whitespace-only text, the TextView keeps whatever the layout gave
            // it.
            if (!string.IsNullOrWhiteSpace(this.MessageDetailViewModel.Message?.MessageText))
            {
                // "\\n" is a backslash followed by n, not a newline. For example, the stored text
                // Hi\nBye becomes two lines, and any HTML tags in such text are shown as they are.
                if (this.MessageDetailViewModel.Message.MessageText.Contains("\\n"))
                {
                    detailText.Text = this.MessageDetailViewModel.Message.MessageText.Replace("\\n", System.Environment.NewLine);
                }
                else
                {
                    // FromHtml returns styled text. Assigning it through TextFormatted keeps the
                    // styling, where Text would keep only the characters.
                    var styledText = Html.FromHtml(this.MessageDetailViewModel.Message.MessageText);
                    detailText.TextFormatted = styledText;
                }
            }
		}

        protected override void OnResume()
        {
            base.OnResume();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }
    }
}
