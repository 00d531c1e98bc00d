/*
 * Gives static string names for two log events, each equal to its field name.
 */
namespace ObvaTec.Common.Services.Analytics
{
	public class LogEventNames
	{
		public static string APPSETTINGSNOTNULL = "APPSETTINGSNOTNULL";
		public static string RESOLVINGANDROIDGLOBALS = "RESOLVINGANDROIDGLOBALS";
	}
}
