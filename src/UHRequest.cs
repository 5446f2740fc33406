/*
 * Base for all requests: RequestType selects the URL in UHNetwork.MakeURL, and GetJsonString
 * serializes the runtime object, so subclass fields form the body.
 */
using System;

namespace RaldaVo
{
    [Serializable]
	public class UHRequest
    {
        [NonSerialized]
        public REQEST_TYPE RequestType;

        public UHRequest() {}

        public string GetJsonString()
        {
            return UHUtil.GetJsonString(this);
        }
    }
}
