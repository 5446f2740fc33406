/*
 * Records user details as an action, with id, user type, gender and age under short JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    [Serializable]
    public class UserInfo : UHAction
    {
        [JsonPropertyAttribute(PropertyName = "i")]
        public string userId {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "t")]
        public int userType {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "g")]
        public int gender {
            get;
            set;
        }
        
        [JsonPropertyAttribute(PropertyName = "a")]
        public int age {
            get;
            set;
        }

        /// <summary>
        /// Used only for readable text; the JSON takes its keys from the attributes, not from this
        /// format.
        /// </summary>
        public override string ToString ()
        {
            return string.Format ("[UserInfo] userId = {0} / userType = {1} / gender = {2} / age = {3}", userId, userType, gender, age);
        }
    }
}
