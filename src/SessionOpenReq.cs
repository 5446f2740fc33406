/*
 * Opens a session, with RequestType fixed to SESSION_OPEN. SessionCloseReq, which ends it, carries
 * the same device, app, session, telephone and user parts under the same one-letter JSON names,
 * plus a status code. The constructor takes every part as given and fills in nothing itself, so
 * any part the caller leaves out is sent as whatever null the serializer writes.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    /// <summary>
    /// Opens a session; telephone and user info are null unless the game enabled them.
    /// </summary>
    [Serializable]
    public class SessionOpenReq : UHRequest
    {
        [JsonProperty(PropertyName = "d")]
        public DevieceInfoModel deviceInfo { get; set; }

        [JsonProperty(PropertyName = "a")]
        public AppInfo appInfo { get; set; }

        [JsonProperty(PropertyName = "s")]
        public SessionInfo sessionInfo { get; set; }

        [JsonProperty(PropertyName = "t")]
        public TelephoneInfo telephoneInfo { get; set; }

        [JsonProperty(PropertyName = "u")]
        public UserInfo userInfo { get; set; }

        public SessionOpenReq(DevieceInfoModel deviceInfo, AppInfo appInfo, SessionInfo sessionInfo, TelephoneInfo telephoneInfo, UserInfo userInfo)
        {
            RequestType = REQEST_TYPE.SESSION_OPEN;
            this.deviceInfo = deviceInfo;
            this.appInfo = appInfo;
            this.sessionInfo = sessionInfo;
            this.telephoneInfo = telephoneInfo;
            this.userInfo = userInfo;
        }
    }
}
