/*
 * Carries the session start record as an action: identity, start time, OS, locale, time zone,
 * counters, network status and the time of the last success, each under a short JSON key.
 */
using System;
using Newtonsoft.Json; 

namespace RaldaVo
{
    [Serializable]
    public class SessionInfo : UHAction
    {
        [JsonPropertyAttribute(PropertyName = "i")]
        public string session_Id {
            get;
            set;
        }

        /// <summary>
        /// Stored as long, so values beyond int's range of about 2.1 billion still fit; the same
        /// holds for the other long fields here.
        /// </summary>
        [JsonPropertyAttribute(PropertyName = "t")]
        public long session_Start_Time {
            get;
            set;
        }
        
        [JsonPropertyAttribute(PropertyName = "v")]
        public string osVersion {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "l")]
        public string locale {
            get;
            set;
        }

        /// <summary>
        /// The offset is kept as a string, so its format is whatever the caller writes; nothing in
        /// this type parses it.
        /// </summary>
        [JsonPropertyAttribute(PropertyName = "o")]
        public string timeZone_Offset {
            get;
            set;
        }
        
        [JsonPropertyAttribute(PropertyName = "z")]
        public string timeZone_Name {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "u")]
        public long upTimeStart {
            get;
            set;
        }
        
        [JsonPropertyAttribute(PropertyName = "d")]
        public long deviceTime {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "c")]
        public int sessionCount {
            get;
            set;
        }
        
        [JsonPropertyAttribute(PropertyName = "n")]
        public int networkStatus {
            get;
            set;
        }

        /// <summary>
        /// The only two-letter key in this type; it must stay distinct from the one-letter l that
        /// locale uses.
        /// </summary>
        [JsonPropertyAttribute(PropertyName = "lt")]
        public long latestSuccessTimestamp {
            get;
            set;
        }
    }
}
