/*
 * The answer to a session open adds a transportMethod string to the common status and server time.
 */
using System;

namespace RaldaVo
{
    [Serializable]
    public class SessionOpenRes : UHResponse
    {
        public string transportMethod;
    }
}
