/*
 * Opens a sound choice preset to a default tone; the callback receives two strings, and SoundsList
 * holds the options.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.Sound
{
	public interface IRingtoneService
	{
        List<SoundListElement> SoundsList { get; set; }

		void Open(string defaultTone, Action<string, string> callback);
	}
}
