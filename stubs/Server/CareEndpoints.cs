// Stand-in for the care-site server: calendar, messages, measurements and citizens, answered from the in-memory state.
namespace CareSite
{
	public partial class CareServer
	{
		void AddCareRoutes()
		{
		}
	}
}
