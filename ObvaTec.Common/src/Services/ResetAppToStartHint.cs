/*
 * Carries no data; only its type tells it apart from other hints.
 */
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.Common.Services
{
    public class ResetAppToStartHint : MvxPresentationHint
    {
    }
}
