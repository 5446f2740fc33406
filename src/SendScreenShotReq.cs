/*
 * Holds the JSON description of a full screenshot upload, with RequestType fixed to
 * SCREENSHOT_UPLOAD. UHScreenManager.SendImages names the file after screenInfo.screenId plus .jpg
 * and queues it only after the screen's object images.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    /// <summary>
    /// Describes an uploaded screenshot; the image goes beside it.
    /// </summary>
    [Serializable]
    public class SendScreenShotReq : UHRequest
    {
        [JsonProperty(PropertyName = "d")]
        public DevieceInfoModel deviceInfo { get; set; }

        [JsonProperty(PropertyName = "a")]
        public AppInfo appInfo { get; set; }

        [JsonProperty(PropertyName = "s")]
        public ScreenInfo screenInfo { get; set; }

        public SendScreenShotReq(DevieceInfoModel deviceInfo, AppInfo appInfo, ScreenInfo screenInfo)
        {
            RequestType = REQEST_TYPE.SCREENSHOT_UPLOAD;
            this.deviceInfo = deviceInfo;
            this.appInfo = appInfo;
            this.screenInfo = screenInfo;
        }
    }
}
