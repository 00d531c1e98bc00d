/*
 * Collects the current usage statistics into MobileStats, the type that
 * IStatsService.RegisterMainStats sends.
 */
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services
{
    public interface IApplicationGeneralServices
    {
        MobileStats GetMobileStats();
    }
}
