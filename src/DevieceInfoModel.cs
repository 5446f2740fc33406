/*
 * Holds one device description as a recorded action, serialized by Json.NET under one-letter keys;
 * the key, not the property name, is what the payload carries, so renaming a property keeps the
 * JSON the same while editing a key changes it.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    [Serializable]
    public class DevieceInfoModel : UHAction
    {
        [JsonProperty(PropertyName = "c")]
        public string brand_Name {
            get;
            set;
        }

        [JsonProperty(PropertyName = "b")]
        public string device_Board {
            get;
            set;
        }

        [JsonProperty(PropertyName = "i")]
        public string device_Id {
            get;
            set;
        }

        [JsonProperty(PropertyName = "m")]
        public string device_Model {
            get;
            set;
        }

        [JsonProperty(PropertyName = "n")]
        public string device_Name {
            get;
            set;
        }

        /// <summary>
        /// Nested Size object, written as its own JSON object with w and h keys rather than as two
        /// flat numbers.
        /// </summary>
        [JsonProperty(PropertyName = "s")]
        public Size device_Resolution {
            get;
            set;
        }

        [JsonProperty(PropertyName = "d")]
        public int device_Dpi {
            get;
            set;
        }
        
        [JsonProperty(PropertyName = "o")]
        public int device_Platform {
            get;
            set;
        }
    }
}
