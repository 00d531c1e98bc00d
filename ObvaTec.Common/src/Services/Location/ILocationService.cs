/*
 * Exposes the current MvxGeoLocation, with EnsureStarted to start the underlying service.
 */
using Cirrious.MvvmCross.Plugins.Location;

namespace ObvaTec.Common.Services.Location
{
    public interface ILocationService
    {
        void EnsureStarted();

        MvxGeoLocation Location { get; }
    }
}
