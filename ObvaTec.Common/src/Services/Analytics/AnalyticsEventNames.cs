/*
 * Holds the string names under which events are reported for analytics. Each value equals its
 * field name, so the text sent is exactly the identifier. The fields are static but not readonly,
 * so any code can reassign them at run time, and every later report would then use the new text.
 */
namespace ObvaTec.Common.Services.Analytics
{
	public class AnalyticsEventNames
	{
		public static string IN_VIEW = "IN_VIEW";
		public static string USERNAME = "USERNAME";
		public static string ISSUE = "ISSUE";
		public static string SERVERNAME = "SERVERNAME";
		public static string ERROR400 = "ERROR400";
		public static string ERROR403 = "ERROR403";
		public static string ERROR500 = "ERROR500";
		public static string CONTENT = "CONTENT";
		public static string UNHANDLEERROR = "UNHANDLEERROR";
		public static string ERRORCODE = "ERRORCODE";
		public static string URL = "URL";
		public static string NULLREFERENCE = "NULLREFERENCE";
		public static string STACKTRACE = "STACKTRACE";
		public static string CLASSNAME = "CLASSNAME";
		public static string EXCEPTION = "EXCEPTION";
		public static string DOMAIN = "DOMAIN";
		public static string OUTOFMEMORYERROR = "OUTOFMEMORYERROR";
		public static string GETIMAGE64 = "GETIMAGE64";
		public static string BADJSON = "BADJSON";
		public static string CONTROLLED = "CONTROLLED";
		public static string PRIMARYKEY = "PRIMARYKEY";
		public static string ENDPOINT = "ENDPOINT";
		public static string STACKTRACEEMPTY = "STACKTRACEEMPTY";
		public static string PAYLOAD = "PAYLOAD";
		public static string DECISSIONTREE = "DECISSIONTREE";
	}
}
