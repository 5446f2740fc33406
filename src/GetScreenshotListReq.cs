using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    /// <summary>
    /// Asks which screens and objects the server already holds images of.
    /// </summary>
    [Serializable]
    public class GetScreenshotListReq : UHRequest
    {
        [JsonProperty(PropertyName = "d")]
        public DevieceInfoModel deviceInfo { get; set; }

        [JsonProperty(PropertyName = "a")]
        public AppInfo appInfo { get; set; }

        public GetScreenshotListReq(DevieceInfoModel deviceInfo, AppInfo appInfo)
        {
            RequestType = REQEST_TYPE.GET_SCREENSHOT_LIST;
            this.deviceInfo = deviceInfo;
            this.appInfo = appInfo;
        }
    }
}
