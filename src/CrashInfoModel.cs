/*
 * Holds one crash report. Because it derives from UHAction, it can travel as the data of an
 * ActionFlowModel. Its JSON uses only the one-letter names set on each property, so a reader of
 * the flow must map them back to these fields. Messages, stack and exception type are strings, and
 * the device figures are plain numbers and flags.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    /// <summary>
    /// One crash with the device state when it happened; sizes are in bytes.
    /// </summary>
    [Serializable]
    public class CrashInfoModel : UHAction
    {
        [JsonProperty(PropertyName = "m")]
        public string crashMessage { get; set; }

        [JsonProperty(PropertyName = "s")]
        public string stackTrace { get; set; }

        [JsonProperty(PropertyName = "e")]
        public string ExceptionType { get; set; }

        [JsonProperty(PropertyName = "p")]
        public int process { get; set; }

        [JsonProperty(PropertyName = "f")]
        public long freeDisk { get; set; }

        [JsonProperty(PropertyName = "d")]
        public long totalDisk { get; set; }

        [JsonProperty(PropertyName = "a")]
        public long freeMemory { get; set; }

        [JsonProperty(PropertyName = "t")]
        public long totalMemory { get; set; }

        /// <summary>
        /// Whether the device was charging at the moment of the crash.
        /// </summary>
        [JsonProperty(PropertyName = "c")]
        public bool charging { get; set; }

        [JsonProperty(PropertyName = "b")]
        public int battery { get; set; }

        [JsonProperty(PropertyName = "r")]
        public bool rooting { get; set; }
    }
}
