using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace RaldaVo
{
    public class UHUtil
    {
        public static string GetJsonString(object obj)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
        }

        public static T ConvertToObject<T>(string jsonText)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonText);
        }

        public static byte[] Compress(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// Lower-case hex of the SHA-256 of the UTF-8 text.
        /// </summary>
        public static string getHashSha256(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public static void WriteXML<T>(T obj, string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StreamWriter writer = new StreamWriter(path))
            {
                serializer.Serialize(writer, obj);
            }
        }

        /// <summary>
        /// Returns null when the game has not set up its config file.
        /// </summary>
        public static UHConfigSO LoadScriptableObject_Config()
        {
            if (!File.Exists(Constants.ASSET_PATH_CONFIG)) return null;

            UHConfigSO config = ScriptableObject.CreateInstance<UHConfigSO>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Constants.ASSET_PATH_CONFIG), config);
            return config;
        }

        public static UHNetworkStatus GetNetworkStatus()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return UHNetworkStatus.NETWORK_STAUTS_CELLULAR;
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return UHNetworkStatus.NETWORK_STATUS_WIFI;
                default:
                    return UHNetworkStatus.NETWORK_STATUS_NOT_CONNECTED;
            }
        }

        /// <summary>
        /// Top-left corner, in screen pixels from the top left, of a w x h control centred on the
        /// transform's position.
        /// </summary>
        public static Vector2 GetControlPos(Transform t, int w, int h)
        {
            return new Vector2(t.position.x - w / 2f, Screen.height - (t.position.y + h / 2f));
        }

        public static UI_OBJECT_TYPE GetObjectType(GameObject o)
        {
            if (o.GetComponent<Button>() != null) return UI_OBJECT_TYPE.BUTTON;
            if (o.GetComponent<Text>() != null) return UI_OBJECT_TYPE.TEXT;
            if (o.GetComponent<Image>() != null) return UI_OBJECT_TYPE.IMAGE;
            return UI_OBJECT_TYPE.NONE;
        }

        /// <summary>
        /// The rect's screen area, measured from the top left of the screen like UHRect.
        /// </summary>
        public static Rect RectTransformToScreenSpace(RectTransform rectTransform)
        {
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            return new Rect(corners[0].x, Screen.height - corners[2].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
        }

        /// <summary>
        /// The same values always give the same id; the id also names the object's image file.
        /// </summary>
        public static string GetObjectID(string objectType, string objectName, string parentName, string levelName, string methodName)
        {
            return getHashSha256(string.Join("/", objectType, objectName, parentName, levelName, methodName));
        }
    }
}
