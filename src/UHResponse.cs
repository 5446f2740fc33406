using System;

namespace RaldaVo
{
    /// <summary>
    /// Every server answer carries its status ("OK") and the server time in milliseconds.
    /// </summary>
    [Serializable]
    public class UHResponse
    {
        public string status;
        public long serverTime;
    }
}
