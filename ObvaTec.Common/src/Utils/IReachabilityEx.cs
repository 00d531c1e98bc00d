/*
 * Reports whether an internet connection is currently available.
 */
using Cirrious.MvvmCross.Plugins.Network;

namespace ObvaTec.Common.Utils
{
    public interface IReachabilityEx
	{
		bool HasInternetConnection { get; }
	}
}
