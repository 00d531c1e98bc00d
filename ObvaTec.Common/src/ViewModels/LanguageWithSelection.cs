/*
 * Wraps a Language as a selectable list item that reports its selection back to the owning
 * PickLanguageViewModel.
 */
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Time;
using Cirrious.MvvmCross.Plugins.Messenger;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels
{
    public class LanguageWithSelection : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// This is the owner that receives the selection callback. It is set once in the
        /// constructor.
        /// </summary>
        private PickLanguageViewModel _pickLanguageViewModel;

        public LanguageWithSelection(PickLanguageViewModel pickLanguageViewModel, Language language)
        {
            this.Language = language;
            _pickLanguageViewModel = pickLanguageViewModel;
        }

        public Language Language { get; private set; }

        private bool _isSelected;

        public bool IsSelected
        {
            get {
            return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged( () => IsSelected);

                // The item's own notification is raised first, so its binding updates before the
                // parent reacts. Only true triggers the callback, and it fires on every assignment
                // of true, even when the value was already true.
                if (_isSelected == true)
                    _pickLanguageViewModel.OnLanguageSelected(this);
            }
        }
    }
}
