/*
 * Binds a UserBaseline to a call Button. When video calling is enabled in IAppSettings, the button
 * is labeled, made to run the baseline's CommandCall on click, and kept enabled and colored in
 * step with the baseline's isOnlineToCall flag; otherwise the button is hidden. The button and
 * baseline from the latest update are held in fields so the click and property-changed handlers
 * can reach them.
 */
using Cirrious.MvvmCross.Binding.Droid.Target;
using Android.Widget;
using System;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using System.ComponentModel;
using Cirrious.CrossCore;

namespace ObvaTec.Droid.ValueConverters
{
    public class PrepareToCallTargetBinding : MvxAndroidTargetBinding
    {
        /// <summary>
        /// The most recently bound baseline, read by both handlers.
        /// </summary>
        private UserBaseline _baseLine;
        private Button _callButton;

        public PrepareToCallTargetBinding(object target) : base(target) { }

        public override Type TargetType
        {
            get { return typeof(UserBaseline); }
        }

        protected override void SetValueImpl(object target, object value)
        {
            _callButton = (Button)target;
            _baseLine = (UserBaseline)value;

            // Read on every update, so a changed setting takes effect the next time a value is
            // bound.
            if (Mvx.Resolve<IAppSettings>().VideoCallEnable)
            {
                _callButton.Text = LanguageExtensions.Local("Call");

                // Removing before adding keeps exactly one handler attached when the same button
                // and baseline are bound again.
                _callButton.Click -= CallButtonClick;
                _callButton.Click += CallButtonClick;
                _baseLine.PropertyChanged -= BaseLinePropertyChanged;
                _baseLine.PropertyChanged += BaseLinePropertyChanged;

                // Applies the current online state at once instead of waiting for the next
                // PropertyChanged.
                SetButton();
            }
            else
                _callButton.Visibility = Android.Views.ViewStates.Gone;
        }

        private void BaseLinePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Compares against the literal property name, so renaming isOnlineToCall means
            // updating this string as well.
            if(e.PropertyName == "isOnlineToCall")
            {
                SetButton();
            }
        }

        private void SetButton()
        {
            if (_baseLine != null)
            {
                _callButton.Enabled = _baseLine.isOnlineToCall;
                if (_baseLine.isOnlineToCall)
                {
                    _callButton.SetBackgroundColor(_callButton.Context.Resources.GetColor(Resource.Color.green));
                }
                else
                {
                    _callButton.SetBackgroundColor(_callButton.Context.Resources.GetColor(Resource.Color.gray));
                }
            }
        }

        private void CallButtonClick(object sender, EventArgs e)
        {
            // The baseline passes itself as the command parameter.
            if (_baseLine != null && _baseLine.CommandCall != null)
            {
                _baseLine.CommandCall.Execute(_baseLine);
            }
        }
    }
}
