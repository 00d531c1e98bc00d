/*
 * Builds the list of help documents for the current app language, read from IAppSettings. Danish
 * and English each map to a fixed list of HTML assets; any other language yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid
{
	public class HelpFactoryService : IHelpFactoryService
	{
		public List<HelpModule> GetHelpModules()
		{
			IAppSettings settings = Mvx.GetSingleton<IAppSettings>();

			// Comparison ignores case, so "DA" or "Da" also select Danish.
			if (settings.Language.Equals("da", StringComparison.CurrentCultureIgnoreCase))
			{
				return DanishHelpModules();
			}
			if (settings.Language.Equals("en", StringComparison.CurrentCultureIgnoreCase))
			{
				return EnglishHelpModules();
			}

			return new List<HelpModule>();
		}

		/// <summary>
		/// Danish help lives under the "HelpDocs/da" asset folder, while English help is at the
		/// "HelpDocs" root.
		/// </summary>
		private List<HelpModule> DanishHelpModules()
		{
			Context context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
			// Each call opens a new asset stream, which this method does not close.
			return new List<HelpModule>
			{
				new HelpModule { HelpModuleType = HelpModuleType.DocumentWeb,
					FileData = context.Assets.Open(Path.Combine("HelpDocs/da", "TestHelp.html")), Name = "Test help",
				},
			};
		}

		private List<HelpModule> EnglishHelpModules()
		{
			Context context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
			return new List<HelpModule>
			{
				new HelpModule { HelpModuleType = HelpModuleType.DocumentWeb,
					FileData = context.Assets.Open("HelpDocs/TestHelp.html"), Name = "Test help",
				},
			};
		}
	}
}
