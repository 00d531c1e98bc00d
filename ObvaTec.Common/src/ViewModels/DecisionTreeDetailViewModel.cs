/*
 * Steps through a decision tree that is loaded by name from the DecisionTreeDataStore singleton.
 * Init starts at the root question. The yes and no commands follow the first or second answer of a
 * two-answer question, and ItemSelectedCommand follows any chosen answer. Each move saves the old
 * question as ParentQuestion and links it onto the new one, so the back command can walk up again.
 * Every move ends with RaiseQuestion, which signals the view through ChangeQuestionInteraction.
 */
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Model;
using ObvaTec.Common.Model.DecisionTrees;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Core.Services.DecisionTree;

namespace ObvaTec.Common.ViewModels
{
	public class DecisionTreeDetailViewModel : BaseViewModel
	{
		DecisionTreeDataStore db;
		Tree _currentTree;
		public Question _currentQuestion;
		public Question _parentQuestion;

		readonly ConfirmInteraction _changeQuestionInteraction = new ConfirmInteraction();

		MvxCommand _goHomeAction;

		MvxCommand _yesButtonAction;
		MvxCommand _noButtonAction;

		MvxCommand _backButtonAction;

		MvxCommand<Answer> _itemSelectedCommand;

		public DecisionTreeDetailViewModel (IMvxReachability reachability,
			ICareSamlLoginFactory careSamlLoginFactory,
		  IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
		{
			// Get datasore instance
			db = DecisionTreeDataStore.GetInstance();
		}

		/// <summary>
		/// Looks up the tree by name and starts at its root question. If no tree is found, the
		/// current question is left unset and the view gets the localized no-question message.
		/// </summary>
		public void Init(string treeName){
			_currentTree = db.GetTreeWithName (treeName);

			if (_currentTree != null) {
				_currentQuestion = _currentTree.decisionTree.question;
			} else {
				_changeQuestionInteraction.Raise (
					string.Empty,
					"no_question_avialable".Local());
			}

			// Init writes the field directly instead of using the CurrentQuestion setter, so these
			// notifications are raised here by hand.
			RaisePropertyChanged (() => QuestionText);
			RaisePropertyChanged (() => IsMoreThanTwoAnswers);
			RaisePropertyChanged (() => IsTwoAnswers);
			RaisePropertyChanged (() => IsFinal);
		}

		public Tree CurrentTree{
			get { 
				return _currentTree; 
			} 

			set {
				_currentTree = value;
				RaisePropertyChanged (() => CurrentTree);
			}
		}

		public Question CurrentQuestion
		{
			get {
				return _currentQuestion;
			}

			// Every property computed from the current question is notified here. A new derived
			// property must be added to this list, or bound views will keep stale values.
			set {
				_currentQuestion = value;
				RaisePropertyChanged (() => CurrentQuestion);
				RaisePropertyChanged (() => QuestionText);
				RaisePropertyChanged (() => IsMoreThanTwoAnswers);
				RaisePropertyChanged (() => IsTwoAnswers);
				RaisePropertyChanged (() => IsFinal);
				RaisePropertyChanged (() => YesAnswer);
				RaisePropertyChanged (() => NoAnswer);
			}
		}

		public Question ParentQuestion
		{
			get {
				return _parentQuestion;
			}
			set {
				_parentQuestion = value;
				RaisePropertyChanged (() => ParentQuestion);
			}
		}

		public string QuestionText
		{
			get{ 
				return _currentQuestion.text;
			}
		}

		/// <summary>
		/// True when neither branch count applies: a null question, or one with zero or one
		/// answers. For example, 3 answers gives false and 1 gives true.
		/// </summary>
		public bool IsFinal
		{
			get{ 

				if (IsMoreThanTwoAnswers || IsTwoAnswers) {
					return false;
				}
				return true;
			}
		}

		public bool IsMoreThanTwoAnswers
		{
			get{ 

				if (_currentQuestion != null && _currentQuestion.answers.Count > 2) {
					return true;
				}
				return false;
			}
		}

		public bool IsTwoAnswers
		{
			get{ 

				if (_currentQuestion != null && _currentQuestion.answers.Count == 2) {
					return true;
				}
				return false;
			}
		}

		public ICommand GoHomeAction
		{
			get
			{
				// Commands are created on first access and then cached, so bindings reuse one
				// instance.
				_goHomeAction = _goHomeAction ?? new MvxCommand(GoToHomeAction);
				return _goHomeAction;
			}
		}

		private void GoToHomeAction()
		{
			Close(this);
		}

		public IConfirmInteraction ChangeQuestionInteraction
		{
			get {
				return _changeQuestionInteraction;
			}
		}

		public ICommand YesButtonAction
		{
			get
			{
				_yesButtonAction = _yesButtonAction ?? new MvxCommand(DoYesAction);
				return _yesButtonAction;
			}
		}

		private void DoYesAction()
		{
			if (IsTwoAnswers) {
				// Save para info
				Answer answerData = _currentQuestion.answers [0];
				// ParentQuestion must be captured before CurrentQuestion changes, or it would
				// point at the new question.
				ParentQuestion = CurrentQuestion;
				CurrentQuestion = answerData.question;
				// Links the child back to the question it came from, so DoBackAction can later
				// restore the level above.
				CurrentQuestion.parentQuestion = ParentQuestion;
				RaiseQuestion ();
			}
		}

		public Answer YesAnswer
		{
			get{ 

				if (IsTwoAnswers) {
					return _currentQuestion.answers[0];
				}
				return null;
			}
		}


		public Answer NoAnswer
		{
			get{ 

				if (IsTwoAnswers) {
					return _currentQuestion.answers[1];
				}
				return null;
			}
		}


		public ICommand NoButtonAction
		{
			get
			{
				_noButtonAction = _noButtonAction ?? new MvxCommand(DoNoAction);
				return _noButtonAction;
			}
		}

		/// <summary>
		/// Works like DoYesAction but follows the second answer. An answer with no follow-up
		/// question leaves CurrentQuestion null, and RaiseQuestion then reports that none is
		/// available.
		/// </summary>
		private void DoNoAction()
		{
			if (IsTwoAnswers) {
				// Save para info
				Answer answerData = _currentQuestion.answers [1];
				ParentQuestion = CurrentQuestion;
				CurrentQuestion = answerData.question;
				if (CurrentQuestion != null) {
					CurrentQuestion.parentQuestion = ParentQuestion;
				}
				RaiseQuestion ();
			}
		}

		public ICommand BackButtonAction
		{
			get
			{
				_backButtonAction = _backButtonAction ?? new MvxCommand(DoBackAction);
				return _backButtonAction;
			}
		}

		public ICommand ItemSelectedCommand
		{
			get
			{
				_itemSelectedCommand = _itemSelectedCommand ?? new MvxCommand<Answer>(DoSelectItem);
				return _itemSelectedCommand;
			}
		}
			
		/// <summary>
		/// Follows any chosen answer, not just the first two. A null answer does nothing.
		/// </summary>
		private void DoSelectItem(Answer answer)
		{
			if (answer != null) {
				// Save para info
				ParentQuestion = CurrentQuestion;
				CurrentQuestion = answer.question;
				CurrentQuestion.parentQuestion = ParentQuestion;
				RaiseQuestion ();
			}
		}

		private void DoBackAction()
		{
			// With A→B→C and C current, ParentQuestion is B. Going back makes B current and then
			// reads B.parentQuestion (A) as the new parent. The order matters because the second
			// assignment reads from the question just restored. With no parent, the view model
			// closes.
			if (ParentQuestion != null) {
				CurrentQuestion = ParentQuestion;
				// Update 'ParentQuestion'
				ParentQuestion = CurrentQuestion.parentQuestion;
				RaiseQuestion ();
			} else {
				Close (this);
			}
		}

		/// <summary>
		/// Raises an empty title and message when a question exists, and otherwise the localized
		/// no-question text.
		/// </summary>
		private void RaiseQuestion()
		{
			if (CurrentQuestion != null) {
				_changeQuestionInteraction.Raise (
					string.Empty, string.Empty);
			} else {
				_changeQuestionInteraction.Raise (
					string.Empty,
					"no_question_avialable".Local());
			}
		}

	}
}
