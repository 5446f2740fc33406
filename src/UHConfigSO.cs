using UnityEngine;

namespace RaldaVo
{
    /// <summary>
    /// The game's SDK settings, read from the config file at Constants.ASSET_PATH_CONFIG.
    /// </summary>
    public class UHConfigSO : ScriptableObject
    {
        public UIType ui_type = UIType.UGUI;
        public ServerType server_type = ServerType.LIVE;
        public string app_version_name = "";
        public string api_key = "";

        public string GetApiKey()
        {
            return api_key;
        }

        /// <summary>
        /// Also logs the settings.
        /// </summary>
        public override string ToString()
        {
            string text = string.Format("[UHConfigSO] ui_type = {0} / server_type = {1} / app_version_name = {2}", ui_type, server_type, app_version_name);
            UHLog.Log(text);
            return text;
        }
    }
}
