/*
 * Lets the user pick the app language before the app starts. The constructor wraps each language
 * from ILanguageService in a LanguageWithSelection and selects the one matching the saved code, or
 * else the first one. Selection is held as an index. Setting SelectedLanguage or
 * CurrentLanguageIndex updates every item's IsSelected flag, saves the code in settings and
 * applies it at once through ILanguageControl. GoCommand marks the language as chosen and starts
 * the app. CommandOnResume checks for an update and, if the user accepts, downloads it with
 * progress shown through ProgressInteraction.
 */
using System.Collections.Generic;
using System.Linq;

using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;

using ObvaTec.Common.Interaction.Progress;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels
{
	public class PickLanguageViewModel : BaseViewModel
	{
		private readonly IAppSettings _appSettings;
		private readonly ILanguageControl _languageControl;
		private readonly IMvxAppStart _appStart;
		private readonly IUpdateServiceApp _updateServiceApp;
		protected readonly ProgressInteraction _progressInteraction = new ProgressInteraction();
		public IProgressInteraction ProgressInteraction { get { return _progressInteraction; } }

		public PickLanguageViewModel(IAppSettings appSettings, IMvxReachability reachability, ILanguageControl languageControl, ILanguageService languageService, 
			IMvxAppStart appStart, ICareSamlLoginFactory careSamlLoginFactory) : base(reachability, careSamlLoginFactory, appSettings)
		{
			_appSettings = appSettings;
			_languageControl = languageControl;
			_appStart = appStart;
			_updateServiceApp = Cirrious.CrossCore.Mvx.GetSingleton<IUpdateServiceApp> ();
			Languages = languageService.Languages.Select(l => new LanguageWithSelection(this, l)).ToList();

			var langCode = appSettings.Language;
			var selectedLanguage = Languages.FirstOrDefault(l => l.Language.Code == langCode);
			if (selectedLanguage == null)
			{
				// Falls back to the first language when the saved code matches none; with an empty
				// language list, this index throws.
				selectedLanguage = Languages[0];
			}
			SelectedLanguage = selectedLanguage;
		}

		public void OnLanguageSelected(LanguageWithSelection languageWithSelection)
		{
			SelectedLanguage = languageWithSelection;
		}
		
		List<LanguageWithSelection> _languages;
		public List<LanguageWithSelection> Languages { get { return _languages; } set { _languages = value; RaisePropertyChanged(() => Languages); } }

		/// <summary>
		/// Starts at -1 so the first assignment in the constructor always differs from it and runs
		/// the full update.
		/// </summary>
		int _currentLanguageIndex = -1;
		public int CurrentLanguageIndex
		{
			get { return _currentLanguageIndex; }
			set
			{
				// Selecting the current index again returns early, so the settings and the
				// language are not applied a second time.
				if (_currentLanguageIndex == value)
				{
					return;
				}

				_currentLanguageIndex = value;

				for (int i = 0; i < Languages.Count; i++)
				{
					if (i == _currentLanguageIndex)
					{
						Languages[i].IsSelected = true;
					}
					else
					{
						Languages[i].IsSelected = false;
					}
				}

				var languageCode = Languages[_currentLanguageIndex].Language.Code;
				_appSettings.Language = languageCode;
				_languageControl.SetLanguage(languageCode);

				RaisePropertyChanged(() => CurrentLanguageIndex);
				RaisePropertyChanged(() => SelectedLanguage);
			}
		}

		public LanguageWithSelection SelectedLanguage
		{
			get { return Languages[_currentLanguageIndex]; }
			set { CurrentLanguageIndex = Languages.IndexOf(value); }
		}

		public IMvxCommand GoCommand
		{
			get
			{
				return new MvxCommand(() => 
				{
					// The flag is set before Start, so it is already saved when the start logic
					// runs.
					_appSettings.LanguageSet = true;

					_appStart.Start();
				});
			}
		}

		public IMvxCommand CommandGoLicense
		{
			get
			{
				return new MvxCommand(()=> {
					var webService = Cirrious.CrossCore.Mvx.GetSingleton<IWebCareService> ();
                    webService.ShowWebPage(LanguageExtensions.Local("LicenseUrl"), LanguageExtensions.Local("LicenseAgreement"));
				});
			}
		}

		public override IMvxCommand CommandOnResume {
			get {
				return new MvxCommand(() => {

					_updateServiceApp.CheckHotFixUpdate((codeUpdate,versionCode) => {
						// Only an update code of 1 leads to the prompt; any other code does
						// nothing.
						if (codeUpdate == 1) {
							this.InvokeOnMainThread(() => {
								this.RaiseError("",  LanguageExtensions.Local("UpdateNotification"),() => {
									_updateServiceApp.DoUpdate (versionCode,(int percentage) => {
										// A percentage at or above 100 switches the message from
										// download to install. For example, 40 shows
										// download_version at 40, and 100 shows install_version.
										if (percentage >= 100) {
											_progressInteraction.Raise (LanguageExtensions.Local("install_version"), false, percentage);
										} else {
											_progressInteraction.Raise (LanguageExtensions.Local("download_version"), false, percentage);
										}

									}, () => {
									});
								},() =>
									{
										this.ChangePresentation(new CloseToAppHint());
									});
							});


						}

					});
				


				});
			}
		}
	}
}
