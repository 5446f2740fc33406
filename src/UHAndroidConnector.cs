/*
 * Wraps the SDK's native Android plug-in behind a lazily created singleton. Each public method
 * forwards one named Java method through CallPlugin, which returns at once on any other platform,
 * so callers need no platform checks of their own. The Java object is built on the first call that
 * reaches Android, from the UnityPlayer's current activity, and is reused after that. Any
 * exception from building or calling is logged by its stack trace and swallowed, so a missing
 * plug-in does not stop the game.
 */
using System;
using UnityEngine;
using RaldaVo;

namespace JalvavanUnity
{
    /// <summary>
    /// Calls the SDK's native Android plug-in. On other platforms every call does nothing.
    /// </summary>
    public class UHAndroidConnector
    {
        private const string PLUGIN_CLASS = "com.raldavo.jalvavan.UHAndroidPlugin";

        private static UHAndroidConnector instance;
        private AndroidJavaObject plugin;

        public static UHAndroidConnector Get
        {
            get
            {
                if (instance == null) instance = new UHAndroidConnector();
                return instance;
            }
        }

        /// <summary>
        /// The plug-in reports native crashes to the SDK's GameObject by name.
        /// </summary>
        public void InitExceptionHandler()
        {
            // This reads the name at call time, so a later rename of that GameObject is not passed
            // on to the plug-in.
            CallPlugin("initExceptionHandler", UHMainManager.Get.gameObject.name);
        }

        public void StartAndroidService()
        {
            CallPlugin("startService");
        }

        /// <summary>
        /// Starts the countdown after which the service sends the action data set last.
        /// </summary>
        public void InitTimer()
        {
            CallPlugin("initTimer");
        }

        public void StopTimer()
        {
            CallPlugin("stopTimer");
        }

        public void SetActionData(string url, string jsonStr, byte[] actionFlow)
        {
            CallPlugin("setActionData", url, jsonStr, actionFlow);
        }

        public void SetAndroidHandleException()
        {
            CallPlugin("handleException");
        }

        private void CallPlugin(string method, params object[] args)
        {
            // This check comes before the log line, so off Android nothing is logged either.
            if (Application.platform != RuntimePlatform.Android) return;

            UHLog.Log("UHAndroidConnector : {0}", method);
            try
            {
                if (plugin == null)
                {
                    using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        // If this constructor throws, plugin stays null, and the next call tries
                        // to build it again.
                        plugin = new AndroidJavaObject(PLUGIN_CLASS, unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"));
                    }
                }
                // The args array becomes the Java method's argument list; with no args the method
                // is called without arguments.
                plugin.Call(method, args);
            }
            catch (Exception e)
            {
                UHLog.Log(e.StackTrace);
            }
        }
    }
}
