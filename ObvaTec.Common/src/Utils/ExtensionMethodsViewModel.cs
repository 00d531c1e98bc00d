/*
 * Converts a view model to a requested type and logs failures to the insights service. A null view
 * model is reported and then thrown as NullReferenceException. Conversion errors are reported and
 * returned as default(T).
 */
using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services.Analytics;
using System.Collections.Generic;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.Utils
{
	public static class ExtensionMethodsViewModel
	{
		public static T GetCastViewModelSafely<T>(this IMvxViewModel viewModel,Type typeReturned){
			if (viewModel != null) {
				try {
					// If ChangeType yields null, a new instance is loaded through the view model
					// locator with no parameters or saved state. If that is also null, the
					// exception thrown is caught below and reported again.
					object vm = Convert.ChangeType (viewModel, typeReturned);
					if (vm == null) {
						vm = Convert.ChangeType (Mvx.Resolve<IMvxViewModelLocator> ().Load (typeReturned, null, null), typeReturned);
						if (vm == null) {
							ReportNull (typeReturned);
							throw new NullReferenceException ();
						}
					}
					return (T)vm;
				} catch	(Exception e){
					Mvx.GetSingleton<IInsightsService> ().ReportError (e);
					return default(T);
				}
			} else {
				ReportNull (typeReturned);
				throw new NullReferenceException ();
			}
		}

		/// <summary>
		/// Sends a NullReferenceException tagged with the view model type name under the
		/// NULLREFERENCE key.
		/// </summary>
		static void ReportNull(Type viewModelType){
			var insights = Mvx.Resolve<IInsightsService> ();
			var param = new Dictionary<string, string> {
				{AnalyticsEventNames.NULLREFERENCE,viewModelType.ToString()}
			};
			insights.ReportError (new NullReferenceException (), param);
		}
	
	}
}
