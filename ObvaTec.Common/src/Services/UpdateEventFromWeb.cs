/*
 * Presentation hint whose Done flag is set in the constructor and can still be written afterwards.
 */
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.Common.Services
{
    public class UpdateEventFromWeb : MvxPresentationHint
    {
        public UpdateEventFromWeb(bool done)
        {
            Done = done;
        }

        public bool Done { get; set; }
    }
}
