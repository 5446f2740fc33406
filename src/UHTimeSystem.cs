/*
 * Keeps a static start time, set when the type is first used and reset by SetStartTime, from which
 * PassedTime gives the session's age in milliseconds. GetCurrentUnixTimestampMillis does not
 * depend on it. Both read UtcNow, so a change of the local time zone affects neither.
 */
using System;

namespace RaldaVo
{
    /// <summary>
    /// Times in milliseconds: PassedTime since the session started, and Unix time.
    /// </summary>
    public class UHTimeSystem
    {
        private static UHTimeSystem instance;
        private static DateTime startTime = DateTime.UtcNow;
        private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static UHTimeSystem Instance
        {
            get
            {
                if (instance == null) instance = new UHTimeSystem();
                return instance;
            }
        }

        public void SetStartTime()
        {
            startTime = DateTime.UtcNow;
        }

        public static long PassedTime
        {
            // For example, a start at 10:00:00.000 UTC and a read at 10:00:01.250 give 1250.
            get { return (long)(DateTime.UtcNow - startTime).TotalMilliseconds; }
        }

        public static long GetCurrentUnixTimestampMillis()
        {
            return (long)(DateTime.UtcNow - unixEpoch).TotalMilliseconds;
        }
    }
}
