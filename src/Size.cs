/*
 * Width and height pair shared by the models, written as a JSON object with w and h keys.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    [Serializable]
	[JsonObject]
    public class Size
    {
        [JsonPropertyAttribute(PropertyName = "w")]
        public int w {
            get;
            set;
        }

        [JsonPropertyAttribute(PropertyName = "h")]
        public int h {
            get;
            set;
        }

        /// <summary>
        /// Json.NET calls this empty constructor, then sets w and h through their setters.
        /// </summary>
        public Size () 
        {
        }

        public Size(int w, int h)
        {
            this.w = w;
            this.h = h;
        }
    }
}
