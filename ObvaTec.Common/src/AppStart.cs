using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services;
using ObvaTec.Common.ViewModels;

namespace ObvaTec.Common
{
	/// <summary>
	/// Opens the first screen from the flags the start screens set: the language screen until a language is chosen,
	/// then the site screen until a site is signed in to (again after a sign-out, ResetUser), then the module menu. The start screens call it again to go on.
	/// </summary>
	public class AppStart : MvxNavigatingObject, IMvxAppStart
	{
		public void Start(object hint = null)
		{
			var appSettings = Mvx.Resolve<IAppSettings>();
			if (!appSettings.LanguageSet)
				ShowViewModel<PickLanguageViewModel>();
			else if (!appSettings.DomainSet || appSettings.ResetUser)
				ShowViewModel<ChooseDomainViewModel>();
			else if (appSettings.IsAdmin)
				ShowViewModel<ModuleMenuViewModel>();
			else
				ShowViewModel<ModuleMenuViewModel>(new { userid = appSettings.UserId, userName = appSettings.FullName, sex = appSettings.UserSex });
		}

		/// <summary>
		/// The fixed host the code names, or the server that the OBVATEC_SERVER setting points to instead
		/// (e.g. http://127.0.0.1:5000).
		/// </summary>
		public static string Host(string fixedHost)
		{
			var server = Environment.GetEnvironmentVariable("OBVATEC_SERVER");
			return string.IsNullOrEmpty(server) ? fixedHost : server.TrimEnd('/');
		}
	}
}
