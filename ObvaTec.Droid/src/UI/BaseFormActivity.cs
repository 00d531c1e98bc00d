/*
 * Builds a data-driven form at runtime from the list of answers that AutoFormService reads from
 * the view model, and keeps its views in step with the view model. Answers are drawn into one
 * vertical section per group name, each holding a label, a checked list of options and, when asked
 * for, a remark box; a free-text comment box goes last. Views are kept in dictionaries keyed by
 * group or answer name so later messages can hide, show, scroll to or clear them. Hiding a field
 * adds its name to the view model's OptionalFields and showing removes it; a group is hidden
 * whenever none of its drawn lists is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.Views;
using ObvaTec.Common.Interaction.ChangeVisibility;
using ObvaTec.Common.Interaction.ScrollTo;
using ObvaTec.Common.Interaction.UnSelectAll;
using ObvaTec.Common.Services;
using ObvaTec.Common.Utils;
using ObvaTec.Common.Utils.AutoForm;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.UI
{
	/// <summary>
	/// Declaring keyboard and orientation changes here means Android does not recreate the activity
	/// for them, so the form built in OnCreate is kept.
	/// </summary>
	[Activity(Label = "", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, MainLauncher = false, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation)]
	public abstract class BaseFormActivity : BaseActivity
	{
		private const string HexColorForm = "#ff255268";
		private const string HexColorDivider = "#aaaaaa";

		/// <summary>
		/// Section layouts keyed by group name; each group's section is created once and reused by
		/// every answer in that group.
		/// </summary>
		private Dictionary<string ,LinearLayout> _groupsLayout = new Dictionary<string, LinearLayout>();
		/// <summary>
		/// Every drawn list keyed by answer name; Add throws on a repeated name, so answer names
		/// must be unique across the form.
		/// </summary>
		private Dictionary<string ,MvxCheckedListView> _checkedListView = new Dictionary<string, MvxCheckedListView> ();
		private Dictionary<string ,TextView> _textViews = new Dictionary<string, TextView> ();
		private List<EditText> _comments = new List<EditText> ();
		/// <summary>
		/// This and the next two dictionaries hold only the views of answers whose
		/// CanBeVisibiltyChecking is set, so only those can be toggled by name.
		/// </summary>
		private Dictionary<string, MvxCheckedListView> _checkedListViewCanBeCheckingVisibility = new Dictionary<string, MvxCheckedListView> ();
		private Dictionary<string, EditText> _commentViewCanBeCheckingVisibility = new Dictionary<string, EditText> ();
		private Dictionary<string, TextView> _notesCanBeCheckingVisibility = new Dictionary<string, TextView> ();

		private ScrollView _scrollView;
		private AutoFormService _autoFormService;
		private LinearLayout _formLayout;
		private Button _btnSubmit;

		/// <summary>
		/// Assigned in OnCreate before drawing starts, because CheckVisibilityGroup looks up group
		/// membership in this list while the views are still being created.
		/// </summary>
		private List<Answer> _answers = new List<Answer> ();
		/// <summary>
		/// Answers whose group is listed here are not drawn and are marked optional; names must be
		/// added before OnCreate reaches DrawAnswers, as later additions change nothing already
		/// drawn.
		/// </summary>
		private List<string> _disabledGroups = new List<string>();

		public BaseFormViewModel BaseFormViewModel 
		{
			get
			{
				// The cast throws if the bound view model is not a BaseFormViewModel.
				return (BaseFormViewModel)this.ViewModel;
			}
		}

		protected List<string> DisabledGroups
		{
			get { return _disabledGroups; }
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			CareActivityExtensionMethods.RegisterWithPresenter (this);
				
			SetContentView (Resource.Layout.AutoFormView);
			_formLayout = FindViewById<LinearLayout> (Resource.Id.LinearLayoutForm);
			_btnSubmit = FindViewById<Button> (Resource.Id.btnSubmitForm);

			_autoFormService = new AutoFormService (BaseFormViewModel);
			_scrollView = FindViewById<ScrollView> (Resource.Id.scrollView);

			// Reading answers must come after the service is created from the view model and
			// before DrawAnswers, which both draws from and stores into _answers.
			_answers = _autoFormService.ReadAnswers ();
			DrawAnswers (_answers);

			_formLayout.Invalidate ();

			// Resetting clears the selection of every list, followed by a layout request so the
			// rows are drawn again without their marks.
			BaseFormViewModel.ResetAction = () =>
			{
				_checkedListView.ForEach(x => x.Value.ClearChoices());
				_checkedListView.ForEach(x => x.Value.RequestLayout());
			};
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			BaseFormViewModel.CommandOnResume.Execute((string) null);
		}

		private void DrawAnswers(List<Answer> answers)
		{
			// Sections are first filled per answer and only added to the form after the loop, so
			// each group appears once however its answers are ordered.
			foreach (var answer in answers)
			{
				if (!_disabledGroups.Contains(answer.GroupName))
				{
					DrawAnswer(answer);
				}
				else
				{
					// A skipped answer still needs its name in OptionalFields so it counts as not
					// required.
					BaseFormViewModel.OptionalFields.Add(answer.Name);
				}
			}
			foreach (var group in _groupsLayout.Values)
			{
				_formLayout.AddView(group);
			}
			// Added after all sections, so the general comment box always sits at the bottom of
			// the form.
			AddLastComment ();
		}

		private void DrawAnswer(Answer answer)
		{
			// The label is created before the list because CreateListView may hide the field at
			// once, and that hiding also looks up the label by name.
			LinearLayout groupNameLayout = AddGroup(answer.GroupName);
			TextView textView = CreateTextView (answer.Name);
			MvxCheckedListView listView = CreateListView (answer);

			groupNameLayout.AddView (textView);
			groupNameLayout.AddView (listView);
			// Recomputes the section's visibility from the lists drawn so far: with
			// hidden-by-default list A and visible list B, the section is hidden after A and shown
			// again after B.
			CheckVisibilityGroup (answer.Name, listView.Visibility == ViewStates.Visible);

			if (answer.IncludeComment) 
			{
				var editText = CreateComment (answer);
				IncludeBindings (answer, editText);
				groupNameLayout.AddView (editText);
			}
			IncludeBindings(answer, listView);
		}

		private LinearLayout AddGroup(string groupName)
		{
			// The first answer of a group creates its section: a bold 20 sp title in the form
			// colour and a 2 dp coloured rule below it with a 5 dp gap; later answers get the
			// cached section.
			if (!_groupsLayout.ContainsKey (groupName)) {
				LinearLayout groupNameLayout = new LinearLayout (this);
				groupNameLayout.Orientation = Orientation.Vertical;

				var paramsGroupNameLayout = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
				paramsGroupNameLayout.BottomMargin = ObvaTec.Droid.Utils.UIUtils.ConvertDPToPixels (this, 2);
				groupNameLayout.LayoutParameters = paramsGroupNameLayout;

				TextView textViewGroup = new TextView (this);
				textViewGroup.LayoutParameters = new ViewGroup.LayoutParams (ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
				textViewGroup.SetTextColor (Color.ParseColor (HexColorForm));
				textViewGroup.SetTextSize (Android.Util.ComplexUnitType.Sp, 20);
				textViewGroup.SetTypeface (null, TypefaceStyle.Bold);
				textViewGroup.Text = groupName.Local();
				groupNameLayout.AddView (textViewGroup);

				Android.Views.View view = new Android.Views.View (this);
				var paramsView = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.FillParent, ObvaTec.Droid.Utils.UIUtils.ConvertDPToPixels (BaseContext, 2));
				paramsView.BottomMargin = ObvaTec.Droid.Utils.UIUtils.ConvertDPToPixels (this, 5);
				view.LayoutParameters = paramsView;
				view.SetBackgroundColor (Color.ParseColor (HexColorForm));
				groupNameLayout.AddView (view);
				_groupsLayout.Add (groupName, groupNameLayout);
				return groupNameLayout;
			} else {
				return _groupsLayout [groupName];
			}
		}

		private TextView CreateTextView(string answerName)
		{
			// The label is registered by answer name so scroll and visibility messages can find
			// it.
			TextView textView = new TextView (BaseContext);
			textView.LayoutParameters = new ViewGroup.LayoutParams (ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
			textView.SetTextColor (Color.ParseColor (HexColorForm));
			textView.SetTextSize (Android.Util.ComplexUnitType.Sp, 18);
			textView.SetTypeface (null, TypefaceStyle.Bold);
			textView.Text = answerName.Local();
			_textViews.Add (answerName, textView);

			return textView;
		}

		/// <summary>
		/// Creates the single-choice list for one answer; IncludeBindings switches it to multiple
		/// choice when the answer allows several selections.
		/// </summary>
		protected virtual MvxCheckedListView CreateListView(Answer answer)
		{
			MvxCheckedListView listView = new MvxCheckedListView (this, null, GetAdapter (answer), answer.AllowUnSelect);
			listView.Divider = new ColorDrawable (Color.ParseColor (HexColorDivider));
			listView.DividerHeight = 1;
			listView.ChoiceMode = ChoiceMode.Single;

			var paramsListView = new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.FillParent, ObvaTec.Droid.Utils.UIUtils.ConvertDPToPixels (this, (answer.AnswerLists.Count * 40)));
			paramsListView.TopMargin = ObvaTec.Droid.Utils.UIUtils.ConvertDPToPixels (BaseContext, 5);
			listView.LayoutParameters = paramsListView;
			listView.ItemTemplateId = Resource.Layout.CheckedBaseLineView;
			listView.NameId = answer.Name;
			_checkedListView.Add (answer.Name, listView);

			// Fields that can be toggled are registered and then hidden at once, which also hides
			// their label, marks them optional and rechecks the group.
			if (answer.CanBeVisibiltyChecking)
			{
				if (!_checkedListViewCanBeCheckingVisibility.ContainsKey(answer.Name))
				{
					_checkedListViewCanBeCheckingVisibility.Add (answer.Name, listView);
				}
				CheckVisibilityListView (answer.Name, false);
			}

			return listView;
		}

		/// <summary>
		/// Multi-select answers get the multi-choice adapter; both adapters share the activity's
		/// binding context.
		/// </summary>
		private MvxAdapter GetAdapter(Answer answer)
		{
			if (answer.MultiSelect) {
				return new MvxMultiBaseLineAdapter(this, (IMvxAndroidBindingContext)this.BindingContext);
			} else {
				return new MvxBaseLineAdapter(this, (IMvxAndroidBindingContext)this.BindingContext);
			}
		}

		/// <summary>
		/// Builds the 30 dp single-line remark box shown under an answer's list; like the list, it
		/// starts hidden when the answer's visibility can be toggled.
		/// </summary>
		private EditText CreateComment(Answer answer)
		{
			EditText editText = new EditText (BaseContext);
			editText.SetTextSize (Android.Util.ComplexUnitType.Sp, 15);
			editText.SetTextColor (Color.ParseColor(HexColorForm));
			editText.Gravity = GravityFlags.CenterVertical;
			editText.SetPadding (UIUtils.ConvertDPToPixels (BaseContext, 5), 0, 0, 0);
			editText.Hint = "Remark".Local ();
			editText.Background = Resources.GetDrawable (Resource.Drawable.BgEditText);

			var paramsListView = new LinearLayout.LayoutParams (
				ViewGroup.LayoutParams.FillParent, ObvaTec.Droid.Utils.UIUtils.ConvertDPToPixels (BaseContext, 30));
			paramsListView.TopMargin = ObvaTec.Droid.Utils.UIUtils.ConvertDPToPixels (BaseContext, 3);
			editText.LayoutParameters = paramsListView;

			if (answer.CanBeVisibiltyChecking)
			{
				if (!_commentViewCanBeCheckingVisibility.ContainsKey(answer.Name))
				{
					_commentViewCanBeCheckingVisibility.Add (answer.Name, editText);
				}
				CheckVisibilityComment (answer.Name, false);
			}

			return editText;
		}

		/// <summary>
		/// Builds a small 12 sp note from the answer's Note text, registered and hidden at first in
		/// the same way as remarks.
		/// </summary>
		private TextView CreateNote(Answer answer)
		{
			TextView textView = new TextView (BaseContext);
			textView.SetTextSize (Android.Util.ComplexUnitType.Sp, 12);
			textView.SetTextColor (Color.ParseColor (HexColorForm));
			textView.Gravity = GravityFlags.CenterVertical;
			textView.SetPadding (UIUtils.ConvertDPToPixels (BaseContext, 5), 0, 0, 0);
			textView.Text = answer.Note.Local ();

			if (answer.CanBeVisibiltyChecking)
			{
				if (!_notesCanBeCheckingVisibility.ContainsKey(answer.Name))
				{
					_notesCanBeCheckingVisibility.Add (answer.Name, textView);
				}
				CheckVisibilityNote (answer.Name, false);
			}
			return textView;
		}

		/// <summary>
		/// The general comment box: five lines, 90 dp tall, text starting at the top, bound to
		/// AutoFormModel.Comment.
		/// </summary>
		private void AddLastComment()
		{
			EditText editText = new EditText (BaseContext);
			editText.SetTextSize (Android.Util.ComplexUnitType.Sp, 15);
			editText.SetTextColor (Color.ParseColor(HexColorForm));
			editText.Gravity = GravityFlags.Top;
			editText.Hint = "Measure_Comment".Local ();
			editText.SetLines (5);
			editText.Background = Resources.GetDrawable (Resource.Drawable.BgEditText);

			var paramsListView = new LinearLayout.LayoutParams (
				ViewGroup.LayoutParams.FillParent, ObvaTec.Droid.Utils.UIUtils.ConvertDPToPixels (BaseContext, 90));
			editText.LayoutParameters = paramsListView;
			_formLayout.AddView (editText);

			IncludeBindings (editText);
		}

		/// <summary>
		/// Wires item clicks to CommandItemClick and enabled state to EnabledControls, then fills
		/// the list with the answer's options; subclasses extend this to bind more properties.
		/// </summary>
		protected virtual void IncludeBindings(Answer answer, MvxCheckedListView listView)
		{
			var bindingset = this.CreateBindingSet<BaseFormActivity, BaseFormViewModel> ();
			bindingset.Bind (listView).For (v => v.ItemClick).To (vm => vm.CommandItemClick);
			bindingset.Bind (listView).For (v => v.Enabled).To (vm => vm.EnabledControls);
			bindingset.Apply ();

			listView.ItemsSource = answer.AnswerLists;

			if (answer.MultiSelect) {
				listView.ChoiceMode = ChoiceMode.Multiple;
			}
		}

		/// <summary>
		/// Binding for the general comment box at the bottom of the form.
		/// </summary>
		private void IncludeBindings(EditText editText)
		{
			var bindingset = this.CreateBindingSet<BaseFormActivity, BaseFormViewModel>();
			bindingset.Bind (editText).For (v => v.Text).To (vm => vm.AutoFormModel.Comment);
			bindingset.Bind (editText).For (v => v.Enabled).To (vm => vm.EnabledControls);
			bindingset.Apply ();
		}

		private void IncludeBindings(Answer answer, EditText editText)
		{
			var bindingset = this.CreateBindingSet<BaseFormActivity, BaseFormViewModel> ();
			bindingset.Bind (editText).For (v => v.Enabled).To (vm => vm.EnabledControls);
			// Remarks bind by property name built as text: with InternalName "Pain" the path is
			// "AutoFormModel.PainComment"; a non-empty CommenCommentVariableName is used instead,
			// so several answers can write to one shared property.
			if (string.IsNullOrEmpty (answer.CommenCommentVariableName)) {
				bindingset.Bind (editText).For (v => v.Text).To ("AutoFormModel." + answer.InternalName + "Comment");
			} else {
				bindingset.Bind (editText).For (v => v.Text).To ("AutoFormModel." + answer.CommenCommentVariableName);
			}
			bindingset.Apply ();
		}

		/// <summary>
		/// Applies one visibility state to every field named in the message.
		/// </summary>
		protected void HandleChangeVisibility(object sender, MvxValueEventArgs<ChangeVisibilityMessage> e)
		{
			foreach (var fieldName in e.Value.FieldName) {
				CheckVisibilityListView (fieldName, e.Value.VisibilityState);
			}
		}

		/// <summary>
		/// Only lists registered as toggleable change visibility and OptionalFields; the remark,
		/// label and group checks still run for any name. Hiding adds the name each time, while
		/// showing removes every copy, so repeated hides leave no leftovers.
		/// </summary>
		private void CheckVisibilityListView(string fieldName, bool visibility)
		{
			if (_checkedListViewCanBeCheckingVisibility.ContainsKey(fieldName))
			{
				MvxCheckedListView listView = _checkedListViewCanBeCheckingVisibility [fieldName];
				if (visibility)
				{
					listView.Visibility = ViewStates.Visible;
					BaseFormViewModel.OptionalFields.RemoveAll (x => x == fieldName);
				}
				else
				{
					listView.Visibility = ViewStates.Gone;
					BaseFormViewModel.OptionalFields.Add(fieldName);
				}
			}
			CheckVisibilityComment (fieldName, visibility);
			CheckVisibilityLabel (fieldName, visibility);
			CheckVisibilityGroup (fieldName, visibility);
		}

		/// <summary>
		/// Labels exist for every drawn answer, so any known field name toggles its label.
		/// </summary>
		private void CheckVisibilityLabel(string fieldName, bool visibility)
		{
			if (_textViews.ContainsKey(fieldName))
			{
				TextView textView = _textViews [fieldName];
				if (visibility)
				{
					textView.Visibility = ViewStates.Visible;
				}
				else
				{
					textView.Visibility = ViewStates.Gone;
				}
			}
		}

		private void CheckVisibilityComment(string fieldName, bool visibility)
		{
			if (_commentViewCanBeCheckingVisibility.ContainsKey(fieldName))
			{
				EditText editText = _commentViewCanBeCheckingVisibility [fieldName];
				if (visibility)
				{
					editText.Visibility = ViewStates.Visible;
				}
				else
				{
					editText.Visibility = ViewStates.Gone;
				}
			}
		}

		private void CheckVisibilityGroup(string fieldName, bool visibility)
		{
			// fieldName must match the Name of an answer in _answers: FirstOrDefault returns null
			// otherwise and reading GroupName throws.
			var groupName = _answers.FirstOrDefault (x => x.Name == fieldName).GroupName;

			// The visibility argument plays no part here; the result comes only from the actual
			// state of the group's lists, and answers not drawn yet or in disabled groups are
			// passed over by the ContainsKey test.
			IEnumerable<string> allFieldsOfGroups = _answers.Where (x => x.GroupName == groupName).Select (x => x.Name);
			bool allHidden = true;

			foreach (var fieldOfGroup in allFieldsOfGroups)
			{
				if (_checkedListView.ContainsKey (fieldOfGroup) && _checkedListView [fieldOfGroup].Visibility == ViewStates.Visible)
				{
					allHidden = false;
				}
			}

			// Disabled groups were never drawn, so they have no section and are left alone here.
			if (_groupsLayout.ContainsKey (groupName))
			{
				LinearLayout groupLayout = _groupsLayout [groupName];
				if (allHidden)
				{
					groupLayout.Visibility = ViewStates.Gone;
				}
				else
				{
					groupLayout.Visibility = ViewStates.Visible;				
				}
			}
		}

		private void CheckVisibilityNote(string fieldName, bool visibility)
		{
			if (_notesCanBeCheckingVisibility.ContainsKey(fieldName))
			{
				TextView textView = _notesCanBeCheckingVisibility [fieldName];
				if (visibility)
				{
					textView.Visibility = ViewStates.Visible;
				}
				else
				{
					textView.Visibility = ViewStates.Gone;
				}
			}
		}

		/// <summary>
		/// Scrolls the form to the label of the named element; names without a label are ignored.
		/// </summary>
		protected void HandleToScroll(object sender, MvxValueEventArgs<ScrollToMessage> e)
		{
			if (_textViews.ContainsKey(e.Value.ElementName))
			{
				_scrollView.SmoothScrollTo (_textViews [e.Value.ElementName], 0);
			}
		}

		protected void HandleUnSelectOptions(object sender, MvxValueEventArgs<UnSelectListMessage> e)
		{
			if (_checkedListView.ContainsKey(e.Value.ListName))
			{
				MvxCheckedListView listView = _checkedListView [e.Value.ListName];
				// With AllList set, all choices are cleared first, because in multiple-choice mode
				// checking an item alone would keep the others, and then only the item at
				// NothingOptionIndex is checked; otherwise only that item is unchecked and other
				// choices stay.
				if (e.Value.AllList)
				{
					listView.ClearChoices ();
					listView.RequestLayout ();
					listView.SetItemChecked (e.Value.NothingOptionIndex, true);
				}
				else
				{
					listView.SetItemChecked (e.Value.NothingOptionIndex, false);
				}
			}
		}

		/// <summary>
		/// Only the colour is restored here; the button keeps the text set by HandleBeforeSubmit.
		/// </summary>
		protected void HandleAfterSubmit(object sender, EventArgs e)
		{
			_btnSubmit.SetBackgroundColor (Resources.GetColor(Resource.Color.custom_btn_dialog));
		}

		/// <summary>
		/// Shows that a submit is in progress by changing the button's text and greying it out.
		/// </summary>
		protected void HandleBeforeSubmit(object sender, EventArgs e)
		{
			_btnSubmit.Text = "Waiting".Local ();
			_btnSubmit.SetBackgroundColor (Android.Graphics.Color.LightGray);
		}

		/// <summary>
		/// Puts the submit button's text and colour back to their normal state before the base
		/// class handles the error.
		/// </summary>
		public override void HandleError(object sender, MvxValueEventArgs<Common.Interaction.Error.ErrorMessage> e)
		{
			_btnSubmit.Text = "sendStr".Local();
			_btnSubmit.SetBackgroundColor (Resources.GetColor(Resource.Color.custom_btn_dialog));

			base.HandleError(sender, e);
		}
	}
}
