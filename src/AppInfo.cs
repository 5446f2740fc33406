using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    /// <summary>
    /// The game and SDK versions and the api key from the config.
    /// </summary>
    [Serializable]
    public class AppInfo : UHAction
    {
        [JsonProperty(PropertyName = "k")]
        public string api_key {
            get;
            set;
        }

        [JsonProperty(PropertyName = "v")]
        public string app_version_name {
            get;
            set;
        }

        [JsonProperty(PropertyName = "c")]
        public int sdk_version_code {
            get;
            set;
        }

        [JsonProperty(PropertyName = "n")]
        public string sdk_version_name {
            get;
            set;
        }
    }
}
