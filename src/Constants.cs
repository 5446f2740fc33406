using UnityEngine;

namespace RaldaVo
{
    /// <summary>
    /// SDK-wide state and keys.
    /// </summary>
    public class Constants
    {
        public static SDK_STATUS SdkStatus = SDK_STATUS.LOADING;

        /// <summary>
        /// Long screen side divided by 1024; set by UHMainManager.Awake.
        /// </summary>
        public static float SCREEN_RATE = 1f;

        /// <summary>
        /// The config the game sets up; without it init sends nothing.
        /// </summary>
        public static string ASSET_PATH_CONFIG = Application.dataPath + "/Jalvavan/Resources/JalvavanConfig.json";

        /// <summary>
        /// PlayerPrefs key of the persistent session count.
        /// </summary>
        public const string JALVAVAN_SESSION_COUNT = "JALVAVAN_SESSION_COUNT";

        public const int SESSION_STATUS_TYPE_DEFAULT = 0;
        public const int SESSION_STATUS_TYPE_GOOD = 1;
        public const int SESSION_STATUS_TYPE_RESEND_CELLULAR = 2;
        public const int SESSION_STATUS_TYPE_RESEND_DONT_KNOW = 3;
    }
}
