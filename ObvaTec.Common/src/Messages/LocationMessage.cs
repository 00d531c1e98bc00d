/*
 * Messenger message that carries a geolocation fix, along with its sender, to MvvmCross messenger
 * subscribers.
 */
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace ObvaTec.Common.Messages
{
    public class LocationMessage : MvxMessage
    {
        public MvxGeoLocation GeoLocation { get; private set; }

        public LocationMessage(object sender, MvxGeoLocation geoLocation) : base(sender)
        {
            GeoLocation = geoLocation;
        }
    }
}
