/*
 * Carries a title, a message, a Callee flag and one action each for a yes or no answer. The hint
 * itself has no behaviour.
 */
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.Common.Services
{
    public class ShowCallHint : MvxPresentationHint
    {
        public bool Callee { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public System.Action YesCallBack { get; set; }

        public System.Action NoCallBack { get; set; }
    }
}
