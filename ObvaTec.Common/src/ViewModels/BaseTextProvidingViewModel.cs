/*
 * Gives derived view models a lazily created MvvmCross language binder for localized text. The
 * binder is built from the two fixed name arguments on the first read of TextSource and reused
 * after that.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Localization;
using Cirrious.CrossCore.Platform;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Localization;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.Common.ViewModels
{
    public abstract class BaseTextProvidingViewModel : MvxViewModel
    {
        private IMvxLanguageBinder _textSource;

        public IMvxLanguageBinder TextSource
        {
            get { return _textSource ?? (_textSource = new MvxLanguageBinder("Fensabex", "Shared")); }
        }
    }
}
