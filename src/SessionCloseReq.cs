using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    /// <summary>
    /// Closes a session; the action flow goes beside it as a gzip file.
    /// </summary>
    [Serializable]
    public class SessionCloseReq : UHRequest
    {
        [JsonProperty(PropertyName = "c")]
        public int status { get; set; }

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

        /// <summary>
        /// Parameterless constructor lets the JSON library read a backed-up request.
        /// </summary>
        public SessionCloseReq() { }

        public SessionCloseReq(int status, DevieceInfoModel deviceInfo, AppInfo appInfo, SessionInfo sessionInfo, TelephoneInfo telephoneInfo, UserInfo userInfo)
        {
            RequestType = REQEST_TYPE.SESSION_CLOSE;
            this.status = status;
            this.deviceInfo = deviceInfo;
            this.appInfo = appInfo;
            this.sessionInfo = sessionInfo;
            this.telephoneInfo = telephoneInfo;
            this.userInfo = userInfo;
        }
    }
}
