/*
 * Phone code and number pair, both kept as strings so leading zeros and signs survive
 * serialization.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    [Serializable]
    public class TelephoneInfo
    {
        [JsonProperty(PropertyName = "c")]
        public string phone_Code {
            get;
            set;
        }

        [JsonProperty(PropertyName = "t")]
        public string phone_Number {
            get;
            set;
        }
    }
}
