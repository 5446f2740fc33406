/*
 * Records one screen view as an action: names, orientation, type, size and the ObjectInfo entries
 * on that screen are serialized under short keys, while screenId and location are kept out of the
 * JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace RaldaVo
{
    [Serializable]
    public class ScreenInfo : UHAction
    {
        [JsonPropertyAttribute(PropertyName = "a")]
        public string activityName {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "f")]
        public string fragmentName {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "r")]
        public int orientation {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "t")]
        public int screenType {
            get;
            set;
        }

        [JsonIgnore]
       	public string screenId;

        [JsonIgnore]
        public Size location {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "p")]
        public Size size {
            get;
            set;
        }

        /// <summary>
        /// Each entry is nested in full as a JSON object, so the payload grows with the number of
        /// objects on the screen.
        /// </summary>
        [JsonPropertyAttribute(PropertyName = "o")]
        public List<ObjectInfo> objectInfos {
            get;
            set;
        }
    }
}
