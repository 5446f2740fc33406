/*
 * The answer to a session close carries nothing beyond the status and server time every response
 * has.
 */
using System;

namespace RaldaVo
{
    [Serializable]
    public class SessionCloseRes : UHResponse
    {
    }
}
