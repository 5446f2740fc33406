/*
 * Holds the JSON description of one object image upload. The constructor fixes RequestType to
 * OBJECT_INFO_UPLOAD, from which UHNetwork.MakeURL picks the URL. The image file itself goes
 * beside this body, not inside it.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    /// <summary>
    /// Describes an uploaded object image and the screen it is on; the image goes beside it.
    /// </summary>
    [Serializable]
    public class SendObjectImageReq : UHRequest
    {
        [JsonProperty(PropertyName = "d")]
        public DevieceInfoModel deviceInfo { get; set; }

        [JsonProperty(PropertyName = "a")]
        public AppInfo appInfo { get; set; }

        [JsonProperty(PropertyName = "s")]
        public ScreenInfo screenInfo { get; set; }

        /// <summary>
        /// UHScreenManager.SendImages names the image file after this object's objectId plus .jpg,
        /// so the description and the file share that id.
        /// </summary>
        [JsonProperty(PropertyName = "o")]
        public ObjectInfo objectInfo { get; set; }

        public SendObjectImageReq(DevieceInfoModel deviceInfo, AppInfo appInfo, ScreenInfo screenInfo, ObjectInfo objectInfo)
        {
            RequestType = REQEST_TYPE.OBJECT_INFO_UPLOAD;
            this.deviceInfo = deviceInfo;
            this.appInfo = appInfo;
            this.screenInfo = screenInfo;
            this.objectInfo = objectInfo;
        }
    }
}
