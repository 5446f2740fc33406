/*
 * Holds the dev and live hosts and the URL templates that UHNetwork.MakeURL fills with
 * string.Format; all are public static fields, so code can reassign them at runtime.
 */
using UnityEngine;

namespace RaldaVo
{
	public class UHNetCommon 
	{
		public UHNetCommon() { }

        public static string UHGatewayHost_DEV = "http://staging.tracking.example:8000";     //테스트, 개발 서버
        public static string UHReferrerHost_DEV = "http://staging.tracking.example:8000";   //테스트, 개발 서버

		public static string UHGatewayHost_LIVE = "https://api.tracking.example";
		public static string UHReferrerHost_LIVE = "https://click.tracking.example";

		/// <summary>
		/// Text after each colon is a format string, which string.Format ignores for string
		/// arguments, so with host H, key K, device D and session id U this yields H/v2/a/K/s/D/U.
		/// </summary>
		public static string URLFormat_Session_Open = "{0:host}/v2/a/{1:ApiKey}/s/{2:deviceId}/{3:clientUUID}";
		public static string URLFormat_Session_Close = "{0:host}/v2/a/{1:ApiKey}/s/{2:deviceId}/{3:clientUUID}/c";
		public static string URLFormat_ScreenshotList = "{0:host}/v2/a/{1:ApiKey}/g";
		public static string URLFormat_AppIcon_Upload = "{0:host}/v2/a/{1:ApiKey}/i";
		/// <summary>
		/// Same path as the screenshot list template, so both request types reach one endpoint.
		/// </summary>
		public static string URLFormat_Screenshot_Download = "{0:host}/v2/a/{1:ApiKey}/g";
		public static string URLFormat_Screenshot_Upload = "{0:host}/v2/a/{1:ApiKey}/v";
		public static string URLFormat_ObjectInfo_Upload = "{0:host}/v2/a/{1:ApiKey}/o";
		public static string URLFormat_Screenshot_Upload_bySession = "{0:host}/v2/a/{1:ApiKey}/s/{2:deviceId}/{3:clientUUID}/v";
		public static string URLFormat_Screenshot_Upload_byScrollView = "{0:host}/v2/a/{1:ApiKey}/sv/{2:screenviewhistory_id}";
		public static string URLFormat_Referrer_Tracking = "{0:host}/v2/a/{1:ApiKey}/rf/{2:deviceId}";
        /// <summary>
        /// Full addresses with no placeholders; MakeURL returns them unchanged, so the dev/live
        /// host switch does not apply to them.
        /// </summary>
        public static string URLFormat_Link_Forwarding = "https://click.tracking.example/ref/go";
        public static string URLFormat_Link_Ping = "https://click.tracking.example/ref/req";
	}
}
