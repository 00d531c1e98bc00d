/*
 * Activity that shows one decision-tree question, with the question's HTML text in a WebView. The
 * question area and the answer-button area share the screen height by weight, and the buttons get
 * more room when there are more than two answers. The view model's change-question interaction and
 * OnResume both lead to DoChangeQuestion. That method treats an empty message as a request to
 * render the current question and any other text as an alert to show. The Back key runs the view
 * model's back command.
 */
using System;
using Android.App;
using Android.Widget;
using ObvaTec.Common;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore.Core;
using ObvaTec.Droid;  
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Utils;
using ObvaTec.Common.Services;
using ObvaTec.Common.Interaction;
using Android.Util;
using Cirrious.CrossCore.UI;
using Android.Webkit;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Common.ViewModels;
using Android.Views;

namespace Diabetes.Droid
{
	[Activity (Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", NoHistory = false, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]		
	[MvxViewFor (typeof (DecisionTreeDetailViewModel))]
	public class TreeDetailView : ObvaTec.Droid.UI.BaseActivity
	{
		private LinearLayout _layoutTextInfoDecisionTree;
		private LinearLayout _layoutDecisionTreeButtons;
		private WebView _descriptionWeb;
		private IDisposable _changeQuestion;

		public DecisionTreeDetailViewModel TreeDetailViewModel
		{
			get { return ViewModel.GetCastViewModelSafely<DecisionTreeDetailViewModel> (typeof (DecisionTreeDetailViewModel));	}
		}

		protected override void OnCreate (Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle);

			this.RegisterWithPresenter ();

			SetContentView (Resource.Layout.DecisionTreeDetailLayout);

			_layoutTextInfoDecisionTree = FindViewById<LinearLayout> (Resource.Id.layout_textinfo_decision_tree);
			_layoutDecisionTreeButtons = FindViewById<LinearLayout> (Resource.Id.layout_decision_tree_buttons);
			// The returned token is kept in a field so the weak subscription stays alive as long
			// as the activity does.
			_changeQuestion = InteractionEventWeakReferenceHelpers.WeakSubscribe<ConfirmMessage>( TreeDetailViewModel.ChangeQuestionInteraction,DoChangeQuestion);

			_descriptionWeb = FindViewById<WebView> (Resource.Id.desc_web);
		}

		protected override void OnResume ()
		{

			if (TreeDetailViewModel.CurrentQuestion != null) {
				// An empty message makes DoChangeQuestion render the current question. With no
				// question, a localized notice is passed instead and shown as an alert.
				DoChangeQuestion (null, new MvxValueEventArgs<ConfirmMessage> (new ConfirmMessage (string.Empty, string.Empty, null, null)));

			} else
				DoChangeQuestion (null, new MvxValueEventArgs<ConfirmMessage> (new ConfirmMessage (string.Empty, "no_question_avialable".Local (), null, null)));
			
			base.OnResume ();
			 
		}

		private void DoChangeQuestion (object sender, MvxValueEventArgs<ConfirmMessage>  e)
		{
			if(string.IsNullOrEmpty(e.Value.Contents))
			{


				if (_descriptionWeb == null) 
					_descriptionWeb = FindViewById<WebView> (Resource.Id.desc_web);
				
				_descriptionWeb.LoadUrl ("about:blank");

				string text = "";

				if(TreeDetailViewModel.CurrentQuestion.text!=null)
				   text= TreeDetailViewModel.CurrentQuestion.text;
				
				// A null question text is loaded as an empty page.
				_descriptionWeb.LoadDataWithBaseURL (null, text, "text/html", "UTF-8", null);

				CheckTextInfoHeight ();


			}else AlertView.ShowConfirm (string.Empty, e.Value.Contents, null, null);  
		}


		private void CheckTextInfoHeight()
		{
			if (_layoutDecisionTreeButtons != null && _layoutTextInfoDecisionTree!=null) {
				if (TreeDetailViewModel != null && TreeDetailViewModel.IsMoreThanTwoAnswers) {

					// A height of 0 with weights makes the two areas split the parent's height
					// 60/40 here and 80/20 in the other branch.
					_layoutTextInfoDecisionTree.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, 0, 0.6f);
					_layoutDecisionTreeButtons.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, 0, 0.4f);

				} else {
					_layoutTextInfoDecisionTree.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, 0, 0.8f);
					_layoutDecisionTreeButtons.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, 0, 0.2f);

				}
			}
		}

		public override bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			// True is returned for every key, so no key, Back included, reaches the base
			// activity's key handling.
			if (keyCode == Keycode.Back) {
				TreeDetailViewModel.BackButtonAction.Execute (null);
			}
		  return true;
		}

	}
}
