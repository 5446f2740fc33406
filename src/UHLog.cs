using UnityEngine;

namespace RaldaVo
{
    public class UHLog
    {
        /// <summary>
        /// Formats only when arguments are given, so JSON text can be logged alone.
        /// </summary>
        public static void Log(string format, params object[] args)
        {
            Debug.Log(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }
}
