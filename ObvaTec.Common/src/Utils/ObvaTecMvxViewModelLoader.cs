/*
 * Resolves and constructs view models for navigation requests and reports construction failures to
 * analytics. LoadViewModel returns MvxNullViewModel requests directly. For every other request it
 * finds a locator in the lazily resolved locator collection and has it build the view model from
 * the request's parameter values and saved state. If construction throws, the innermost exception
 * goes to IInsightsService, and the original exception is rethrown wrapped with the view model
 * type and the locator name.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services.Analytics;

namespace ObvaTec.Common.Utils
{
    /// <summary>
    /// Custom MvxViewModelLoader that captures the root Exception for analytics reporting
    /// </summary>
    public class ObvaTecMvxViewModelLoader : IMvxViewModelLoader
    {
        private IMvxViewModelLocatorCollection _locatorCollection;

        protected IMvxViewModelLocatorCollection LocatorCollection
        {
            get
            {
                // Resolved on first use and cached, so later reads reuse the same instance.
                _locatorCollection = _locatorCollection ?? Mvx.Resolve<IMvxViewModelLocatorCollection>();
                return _locatorCollection;
            }
        }

        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            if (request.ViewModelType == typeof (MvxNullViewModel))
            {
                return new MvxNullViewModel();
            }

            var viewModelLocator = FindViewModelLocator(request);
            return LoadViewModel(request, savedState, viewModelLocator);
        }

        private IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxViewModelLocator viewModelLocator)
        {
            IMvxViewModel viewModel = null;
            var bundle = new MvxBundle(request.ParameterValues);
            try
            {
                viewModel = viewModelLocator.Load(request.ViewModelType, bundle, savedState);
            }
            catch (Exception exception)
            {
                // The innermost InnerException is reported, while the outer exception is the one
                // wrapped and rethrown below.
                var e = exception.TrackFirstException();

                Mvx.GetSingleton<IInsightsService>().ReportError(e);

                throw exception.MvxWrap(
                    "Failed to construct and initialize ViewModel for type {0} from locator {1} - check InnerException for more information",
                    request.ViewModelType, viewModelLocator.GetType().Name);
            }
            // Reached only on success; the requester recorded on the request is copied onto the
            // new view model.
            viewModel.RequestedBy = request.RequestedBy;
            return viewModel;
        }

        private IMvxViewModelLocator FindViewModelLocator(MvxViewModelRequest request)
        {
            // A request with no matching locator fails here with an MvxException, before any
            // construction is attempted.
            var locator = LocatorCollection.FindViewModelLocator(request);
            if (locator == null)
                throw new MvxException("Sorry - somehow there's no viewmodel locator registered for {0}",
                    request.ViewModelType);
            return locator;
        }
    }
}
