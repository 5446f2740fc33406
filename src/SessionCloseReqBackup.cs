using System;

namespace RaldaVo
{
    /// <summary>
    /// A session close kept for resending: the request and its action-flow JSON.
    /// </summary>
    [Serializable]
    public class SessionCloseReqBackup
    {
        public SessionCloseReq request;
        public string afString;
    }
}
