/*
 * Base for recorded actions; each instance keeps its event time, but that time is left out of the
 * JSON.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
	[Serializable]
	public class UHAction 
	{
        [JsonIgnore]
        public long mEventTime {
            get;
            set;
        }
	}
}
