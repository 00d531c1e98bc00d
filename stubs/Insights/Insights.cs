// Stand-in for Xamarin.Insights: the analytics calls the app makes; nothing leaves the machine, reports go to the debug trace.
using System;
using System.Collections.Generic;

namespace Xamarin
{
	public static class Insights
	{
		public enum Severity { Warning, Error, Critical }

		public static bool IsInitialized { get; private set; }

		public static void Initialize(string apiKey, Android.Content.Context context)
		{
			IsInitialized = true;
		}

		public static void Report(Exception exception, IDictionary<string, string> extraData, Severity warningLevel)
		{
			System.Diagnostics.Debug.WriteLine("Insights report ({0}): {1}", warningLevel, exception);
		}

		public static void Track(string trackIdentifier, IDictionary<string, string> table)
		{
			System.Diagnostics.Debug.WriteLine("Insights track: {0}", (object)trackIdentifier);
		}
	}
}
