/*
 * Names the keys attached to analytics reports, such as user, server or property details. Each
 * value repeats its field name except PROPERTYVALUES, whose text is "PROPERTYVALUE". Code that
 * matches on the string must therefore use the singular form.
 */
namespace ObvaTec.Common.Services.Analytics
{
	public class AnalyticsKeyNames
	{
		public static string VIEW_NAME = "VIEW_NAME";
		public static string CASTING = "CASTING";
		public static string DISPATCHKEYBOARD = "DISPATCHKEYBOARD";
		public static string NOTIFICATION = "NOTIFICATION";
		public static string WEBSOCKET = "WEBSOCKET";
		public static string DOMAINNAME = "DOMAINNAME";
		public static string GETRAW = "GETRAW";
		public static string DECRYPT = "DECRYPT";
		public static string USERID = "USERID";
		public static string USERNAME = "USERNAME";
		public static string USERBASELINE = "USERBASELINE";
		public static string NULLSOCKET = "NULLSOCKET";
		public static string PROPERTYNAME = "PROPERTYNAME";
		public static string PROPERTYVALUES = "PROPERTYVALUE";
		public static string INDEX = "INDEX";
		public static string TYPE = "TYPE";
		public static string SERVERNAME = "SERVERNAME";
		public static string GITLABCODEERROR = "GITLABCODEERROR";
		public static string MESSAGESNULLREFERENCE = "MESSAGESNULLREFERENCE";
	}
}
