/*
 * Lists the sounds from the ringtone service and hands the chosen one back through a static
 * callback. A caller sets CallBack before showing this view. Selecting a sound invokes the
 * callback with the element's URL and name, clears it and closes the view.
 */
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Sound;
using Cirrious.CrossCore;
using System;
using System.Collections.Generic;

namespace ObvaTec.Common.ViewModels
{
	public class SoundListViewModel: BaseViewModel
	{
		private readonly IRingtoneService _ringtoneService;
		private string _defaultRingTone;
		/// <summary>
		/// Static, so one pending callback is shared by every instance and the last assignment
		/// wins.
		/// </summary>
		private static Action<string,string> _callback;

		public SoundListViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings):
			base(reachability, careSamlLoginFactory, appSettings)
		{
			_ringtoneService = Mvx.GetSingleton<IRingtoneService>();
		}

		public List<SoundListElement> SoundList
		{
			get { return _ringtoneService.SoundsList; }
		}

		public string DefaultRingTone
		{
			get { return _defaultRingTone; }
		}

		public static Action<string,string> CallBack
		{
			get{ return _callback;}
			set{ _callback = value;}
		}

		public void Init (string defaultRingtone){
			_defaultRingTone = defaultRingtone;
		}

		public IMvxCommand CommandSelectSound
		{
			get{
				return new MvxCommand<SoundListElement>( (element) => 
				{                   
					if ( _callback != null ){
						_callback(element.Url, element.Name); 
					}
					// Cleared whether or not it was set, so each assignment fires at most once.
					_callback = null;
					Close(this);
				});
			}
		}
	}
}
