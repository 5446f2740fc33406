/*
 * Keeps the device, app, session and user models for session requests and turns SDK events into
 * ActionFlowModel entries appended to UHGameDataSO. Each entry is stamped with
 * UHTimeSystem.PassedTime and tagged with a numeric action code. Awake publishes the component as
 * the static Get instance and subscribes to scene and log callbacks; logged exceptions pass
 * through SetCrashData and become crash entries. initConfig must run before SetAppInfo or any
 * reader of configSO, and UHMainManager.init calls it right after adding this component. Static
 * lists remember the screen names and object ids reported by the server and are shared by every
 * instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RaldaVo
{
    public class UHDataManager : MonoBehaviour
    {

        private static UHDataManager instance;

        public UHConfigSO configSO;

        // Info Data
        private DevieceInfoModel  _deviceInfo;
        private AppInfo  _appInfo;
        private SessionInfo  _sessionInfo;
        private UserInfo  _userInfo;

        /// <summary>
        /// Unlike UHMainManager.Get, this getter never creates a component. It stays null until a
        /// UHDataManager has run Awake.
        /// </summary>
        public static UHDataManager Get
        {
            get { return instance; }
            set { instance = value; }
        }

        public DevieceInfoModel deviceInfo
        {
            get { return _deviceInfo; }
            set { _deviceInfo = value; }
        }

        public AppInfo appInfo
        {
            get { return _appInfo; }
            set { _appInfo = value; }
        }

        public SessionInfo sessionInfo
        {
            get { return _sessionInfo; }
            set { _sessionInfo = value; }
        }

        public UserInfo userInfo
        {
            get { return _userInfo; }
            set { _userInfo = value; }
        }

        string currentSceneName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        public bool isDevServer
        {
            get
            {
                // Without a loaded config this reports false.
                return configSO != null && configSO.server_type.Equals(ServerType.DEVELOP);
            }
        }

        private void Awake()
        {
            // A later instance replaces an earlier one as the value of Get.
            instance = this;

            // These handlers are added on every Awake and removed in OnDestroy. A second live
            // instance therefore adds a second set of callbacks.
            SceneManager.activeSceneChanged += OnSceneChanged;
            SceneManager.sceneLoaded        += OnLevelFinishedLoading;

            Application.logMessageReceived += HandleException;
        }

        private void OnDestroy()
        {
            SceneManager.activeSceneChanged -= OnSceneChanged;
            SceneManager.sceneLoaded        -= OnLevelFinishedLoading;
            Application.logMessageReceived -= HandleException;
        }

        /// <summary>
        /// Receives every log message of every type; SetCrashData does the filtering, so only
        /// exceptions become crash entries.
        /// </summary>
        void HandleException(string condition, string stackTrace, LogType type)
        {
            SetCrashData(condition, stackTrace, type);
        }

        /// <summary>
        /// Also called by UHSessionManager with LogType.Exception for crashes that Android reports.
        /// </summary>
        public void SetCrashData(string condition, string stackTrace, LogType type)
        {
            UHLog.Log("Exception : {0} / {1} / {2}", condition, stackTrace, type);
            // Stack traces that contain "Jalvavan" are skipped, so exceptions raised inside this
            // SDK are not recorded as crashes. If stackTrace is null, Contains throws.
            if (type == LogType.Exception && !stackTrace.Contains("Jalvavan"))
            {
                CrashInfoModel crashData = new CrashInfoModel();
                crashData.crashMessage = condition;
                crashData.stackTrace = stackTrace;
                // ExceptionType receives the whole condition text, the same value as crashMessage.
                crashData.ExceptionType = condition;
                // process holds the number of processes that Process.GetProcesses can see, not any
                // detail of this app.
                crashData.process = Process.GetProcesses().Length;

                DriveInfo[] drives = DriveInfo.GetDrives();
                // Only the first drive is reported. With no drives, freeDisk and totalDisk keep
                // their defaults.
                if(drives.Length > 0)
                {
                    crashData.freeDisk = drives[0].AvailableFreeSpace;
                    crashData.totalDisk = drives[0].TotalSize;
                }

                long memoryAvail = 0;
                long memoryTotal = 0;

                // On other platforms both memory values stay 0, so freeMemory and totalMemory are
                // 0 and the battery fields are not set.
                if (Application.platform == RuntimePlatform.Android)
                {
                    memoryAvail = Process.GetCurrentProcess().PrivateMemorySize64;
                    memoryTotal = Process.GetCurrentProcess().VirtualMemorySize64;

                    int level = 0;
                    bool isCharging = false;
                    GetBatteryStatus(ref level, ref isCharging);
                    crashData.charging = isCharging;
                    crashData.battery = level;

                }

                // freeMemory is virtual size minus private size. For example, 4,000,000,000
                // virtual and 300,000,000 private gives 3,700,000,000.
                crashData.freeMemory = memoryTotal - memoryAvail;
                crashData.totalMemory = memoryTotal;

                // Rooting is never detected here; the field is set to false.
                crashData.rooting = false;

                // SetCrashInfo stamps the time and appends the entry with action code 20485.
                SetCrashInfo(crashData);
            }
        }

        /// <summary>
        /// Leaves level and isCharging as the caller passed them if any Java call throws, because
        /// the catch block is empty. SetCrashData passes 0 and false.
        /// </summary>
        private void GetBatteryStatus(ref int level, ref bool isCharging)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
				try{
		            using(var actUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		            {
		                if (actUnityPlayer != null)
		                {
		                    using(var joActivity = actUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
		                    {
		                        if (joActivity != null)
		                        {
		                            using(var ifilter = new AndroidJavaObject("android.content.IntentFilter", "android.intent.action.BATTERY_CHANGED"))
		                            {
		                                // Registering with a null receiver returns the current
		                                // sticky BATTERY_CHANGED intent without subscribing to
		                                // later updates.
		                                using (var batteryStatus = joActivity.Call<AndroidJavaObject>("registerReceiver", null, ifilter))
		                                {
		                                    // level is the raw level extra and is not divided by
		                                    // the scale extra. It is -1 when the extra is missing.
		                                    level = batteryStatus.Call<int>("getIntExtra","level", -1);
		                                    // Status 2 is BATTERY_STATUS_CHARGING and 5 BATTERY_STATUS_FULL.
		                                    int status = batteryStatus.Call<int>("getIntExtra", "status", -1);
		                                    isCharging = status == 2 || status == 5;
		                                }
		                            }
		                        }
		                    }
		                }
		            }
				} catch(Exception)
				{
				}

            }
        }


        private void OnSceneChanged(Scene prev, Scene next)
        {
        }

        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
        }

        public void initConfig()
        {
            // Logs only whether the config asset file exists; the load itself goes through UHUtil.
            UHLog.Log("File.Exists(Constants.ASSET_PATH_CONFIG) = {0}", File.Exists(Constants.ASSET_PATH_CONFIG));
            configSO = UHUtil.LoadScriptableObject_Config();

            if(configSO != null)
            {
                configSO.ToString();
            }
        }

        public void initGameData()
        {
            // Must run before SetSessionStart or any Set method that appends to UHGameDataSO.
            UHGameDataSO.Get.init();
        }

        /***********************************
		 * Request
		 ***********************************/
        public void SetDeviceInfo(DevieceInfoModel info)
        {
            // The model is modified through the property, so it is a reference type. The caller's
            // own object, such as UHSessionManager's deviceInfo, receives the same mEventTime.
            this.deviceInfo = info;
            this.deviceInfo.mEventTime = UHTimeSystem.PassedTime;
        }

        public void SetAppInfo(AppInfo app)
        {
            this.appInfo = app;
            // Needs configSO loaded. Without it this throws, and UHMainManager.init catches that
            // and prints its setup hint.
            this.appInfo.api_key = configSO.GetApiKey();
            this.appInfo.app_version_name = configSO.app_version_name;

            string jsonText = UHUtil.GetJsonString(appInfo);
            UHLog.Log(jsonText);
        }

        public void SetSessionInfo(SessionInfo info)
        {
            this.sessionInfo = info;
            this.sessionInfo.mEventTime = UHTimeSystem.PassedTime;
        }

        /// <summary>
        /// Both flags are read by UHSessionManager at each session open and close. Telephone info
        /// is sent only when Use_TelephoneInfo is true.
        /// </summary>
        public bool Use_TelephoneInfo = false;
        public bool Use_UserInfo = false;

        /// <summary>
        /// Marks user info as in use for later session requests. The user id is SHA-256 hashed
        /// before it is logged, kept in memory or written to disk.
        /// </summary>
        public void SetUserInfo(string mUserId, int mUserType, int mGender, int mAge)
        {
            // userInfo is read by UHSessionManager at each open and close request, so a call after
            // init takes effect at the next request.
            Use_UserInfo = true;
            mUserId = UHUtil.getHashSha256(mUserId);
            UHLog.Log("SetUserInfo : {0} / {1} / {2} / {3}", mUserId, mUserType, mGender, mAge);
            this.userInfo = new UserInfo
            {
                userId = mUserId,
                userType = mUserType,
                gender = mGender,
                age = mAge
            };

            UserInfoXml userInfoXml = new UserInfoXml{
                userId = mUserId,
                userType = mUserType,
                gender = mGender,
                age = mAge
            };

            UHUtil.WriteXML<UserInfoXml>(userInfoXml, FilePath.USERINFO_FILE_PATH);

            // The time is set after the XML write, and UserInfoXml has no time field, so the file
            // never holds it.
            this.userInfo.mEventTime = UHTimeSystem.PassedTime;
        }

        public void SetSessionStart()
        {
            // Session start is action code 4096 and carries no payload.
            UHGameDataSO.Get.AddActionData(new ActionFlowModel(4096, UHTimeSystem.PassedTime));
        }


        /*********************************
         * ActionFlow Data
         *********************************/
        public void SetScreenInfo(ScreenInfo screenInfo)
        {
            // Overwrites the caller's activityName with the active scene name and sets orientation
            // before appending with action code 4353.
            screenInfo.activityName = currentSceneName;
            screenInfo.orientation = GetOrientation();
            screenInfo.mEventTime = UHTimeSystem.PassedTime;
            UHGameDataSO.Get.AddActionData(new ActionFlowModel(4353, screenInfo.mEventTime, screenInfo));
        }

        /// <summary>
        /// Static, so the collected names outlive any single UHDataManager instance. Contains does
        /// a linear search.
        /// </summary>
        static List <string> collectedScreenList = new List<string>();
        public bool hasScreenInfo(string screenId)
        {
            return collectedScreenList.Contains(screenId);
        }

        static List <string> collectedObjectList = new List<string>();
        public bool hasObjectInfo(string objectId)
        {
            return collectedObjectList.Contains(objectId);
        }

        /// <summary>
        /// Returns 1 for portrait, 2 for landscape, and 1 for any other value such as
        /// auto-rotation.
        /// </summary>
        int GetOrientation()
        {
            switch(Screen.orientation)
            {
                case ScreenOrientation.Portrait :
                case ScreenOrientation.PortraitUpsideDown :
                    return 1;
                case ScreenOrientation.LandscapeLeft :
                case ScreenOrientation.LandscapeRight :
                    return 2;
                default:
                    return 1;
            }
        }

        public void SetTabInteraction(ActionType actionType, UHAction data)
        {
            // For a double tap, the most recent tab entry is removed through RemoveLastTabAction
            // before the double tap is recorded.
            if (actionType == ActionType.ACTION_INTERACTION_DOUBLE_TAB)
            {
                UHGameDataSO.Get.RemoveLastTabAction();
            }

			data.mEventTime = UHTimeSystem.PassedTime;
            // The enum value itself is used as the action code.
            UHGameDataSO.Get.AddActionData(new ActionFlowModel((int)actionType, data.mEventTime, data));
        }

        public void SetCrashInfo(CrashInfoModel data)
        {
            data.mEventTime = UHTimeSystem.PassedTime;
            UHGameDataSO.Get.AddActionData(new ActionFlowModel(20485, data.mEventTime, data));
        }

        public void SetResponse(UHResponse res)
        {
            // Only a positive serverTime is kept. The stored value later becomes
            // latestSuccessTimestamp in UHSessionManager.initSessionInfo.
            if(res.serverTime > 0) UHGameDataSO.Get.lastSessionSucessTime = res.serverTime;
        }

        /*********************************
         * Utils
         **********************************/
        public void MakeActionFlowFile()
        {
        }

        /// <summary>
        /// Records the screen names and object ids that the server returns. The add methods skip
        /// duplicates; a screen object without an object list adds none.
        /// </summary>
        public void SetScreenshotList(GetScreenshotListRes res)
        {
            if (res.screenList != null && res.screenList.Length > 0)
            {
                ScreenInfo[] list = res.screenList;
                foreach (ScreenInfo info in list)
                {
                    // Both names are added even when null; List accepts null, so a single null
                    // entry is kept.
                    AddScreenShot(info.activityName);
                    AddScreenShot(info.fragmentName);
                }
            }

            if (res.screenObjectList != null && res.screenObjectList.Length > 0)
            {
                ScreenInfo[] list = res.screenObjectList;
                foreach (ScreenInfo sInfo in list)
                {
                    if (sInfo.objectInfos == null) continue;
                    for (int i = 0; i < sInfo.objectInfos.Count; i++)
                    {
                        string objectId = sInfo.objectInfos[i].objectId;
                        AddObjectImage(objectId);
                    }
                }
            }
        }

        public void AddScreenShot(string mName)
        {
            if (!hasScreenInfo(mName)) collectedScreenList.Add(mName);
        }

        public void AddObjectImage(string mName)
        {
            if (!hasObjectInfo(mName)) collectedObjectList.Add(mName);
        }

    }

    /// <summary>
    /// Uses one-letter XML attribute names. Fields default to an empty id and zeros.
    /// </summary>
    public class UserInfoXml
    {

        [XmlAttribute("i")]
        public string userId = "";

        [XmlAttribute("t")]
        public int userType = 0;

        [XmlAttribute("g")]
        public int gender = 0;

        [XmlAttribute("a")]
        public int age = 0; 
    }
}
