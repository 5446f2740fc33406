/*
 * Records one interaction on an object as an action, with its position array, mapping id, list
 * item number and the object's id and description under short JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    [Serializable]
    public class TabInteraction : UHAction
    {
        [JsonProperty(PropertyName = "p")]
        public int[] position {
            get;
            set;
        }

        [JsonProperty(PropertyName = "m")]
        public int mappingId {
            get;
            set;
        }

        /// <summary>
        /// An unset int stays 0, so in the JSON a 0 here looks the same as a value that was never
        /// assigned.
        /// </summary>
        [JsonProperty(PropertyName = "i")]
        public int listItemNum {
            get;
            set;
        }

        [JsonProperty(PropertyName = "o")]
        public string objectId {
            get;
            set;
        }

        [JsonProperty(PropertyName = "d")]
        public string objectDescription {
            get;
            set;
        }
    }
}
