/*
 * Records one swipe as an action: start and end positions as int arrays, a direction code and the
 * object swiped, each under a short JSON key.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    [Serializable]
    public class SwipeInteraction : UHAction
    {
        /// <summary>
        /// Written as a JSON array of whatever length the caller supplies; nothing here checks that
        /// it holds two values.
        /// </summary>
        [JsonProperty(PropertyName = "p")]
        public int[] position {
            get;
            set;
        }

        [JsonProperty(PropertyName = "t")]
        public int[] position2 {
            get;
            set;
        }

        [JsonProperty(PropertyName = "i")]
        public int direction {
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
