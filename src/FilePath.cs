using UnityEngine;

namespace RaldaVo
{
    /// <summary>
    /// Files the SDK keeps under the app's persistent data folder.
    /// </summary>
    public class FilePath
    {
        public const string EXT_IMAGE = ".jpg";

        public static string USERINFO_FILE_PATH
        {
            get { return Application.persistentDataPath + "/JalvavanUserInfo.xml"; }
        }

        /// <summary>
        /// Session close requests that could not be sent, resent at the next start.
        /// </summary>
        public static string BACKUP_FILE_PATH
        {
            get { return Application.persistentDataPath + "/JalvavanBackup.json"; }
        }

        /// <summary>
        /// Folder of captured screens and object images, ending with a slash.
        /// </summary>
        public static string IMAGE_PATH
        {
            get { return Application.persistentDataPath + "/JalvavanImages/"; }
        }
    }
}
