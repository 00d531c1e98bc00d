/*
 * Implements INotificationBadge with a SetCount that does nothing, so badge counts are dropped.
 */
using ObvaTec.Common.Services.Notifications;

namespace ObvaTec.Droid.Utils
{
    public class MockNotificationBadge : INotificationBadge
    {
        #region INotificationBadge implementation

        public void SetCount(int count)
        {
        }

        #endregion
    }
}
