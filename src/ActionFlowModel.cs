using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    /// <summary>
    /// One action-flow entry: its code, its time since the session started and its data.
    /// </summary>
    [Serializable]
    public class ActionFlowModel
    {
        [JsonProperty(PropertyName = "c")]
        public int actionCode { get; set; }

        [JsonProperty(PropertyName = "t")]
        public long eventTime { get; set; }

        [JsonProperty(PropertyName = "d")]
        public UHAction data { get; set; }

        public ActionFlowModel(int actionCode, long eventTime, UHAction data = null)
        {
            this.actionCode = actionCode;
            this.eventTime = eventTime;
            this.data = data;
        }
    }
}
