/*
 * Runs the session lifecycle. init builds the device, app, session and telephone models, records a
 * session start, sends the open request and asks for the screenshot list. A pause sends a close
 * request; a resume after at least 10 seconds runs init again as a new session. Canvases register
 * their UHScreenManager here, and RefreshScreenData uses the first active one. Screenshot and
 * object image uploads are queued in objectTaskList and drained by UHNetworkProcess. Android crash
 * callbacks deliver the message and then the stack trace, and the trace triggers crash recording
 * and a backup of the close request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml.Serialization;
using JalvavanUnity;

namespace RaldaVo
{
	public class UHSessionManager : MonoBehaviour
	{
		private SessionInfo sessionInfo;
		private DevieceInfoModel deviceInfo;
		private AppInfo appInfo;
		private UserInfo userInfo;
		private TelephoneInfo telephoneInfo;

		private DateTime timerStartTime;

		/// <summary>
		/// Sent in every close request. CheckSessionStatus computes a status but does not store it
		/// here.
		/// </summary>
		private int sessionStatus = Constants.SESSION_STATUS_TYPE_DEFAULT;
		/// <summary>
		/// Managers are never removed; AddScreenManager only blocks duplicates.
		/// </summary>
		private List<UHScreenManager> totalScreenManager = new List<UHScreenManager>();

		public int sessionTotalcount = 0;
        /// <summary>
        /// While false, OnApplicationQuit cancels the quit.
        /// </summary>
        public static bool allowQuitting = false;
        public SessionCloseReqBackup SessionCloseBak;
		
        private bool appPause = false;
        public static string transportMethod;

		private Queue <ReqTask> objectTaskList = new Queue<ReqTask>();

		public delegate void RefreshNguiScreenHandler();
		public RefreshNguiScreenHandler refreshNguiScreenHandler;

        /// <summary>
        /// Guards the stored session counter so initSessionInfo bumps it once per session. A long
        /// resume sets it back to false so the new session counts too.
        /// </summary>
        bool updateSessionCount = false;
		private bool resendFileExsist = false;

		private DateTime Time_Pause;

		Coroutine sendObjectCorutine;
		#region Unity Life Cycle
		void Awake(){
			// Passing the component keeps its whole GameObject across scene loads.
			DontDestroyOnLoad(this);
			// Init Components
			allowQuitting = false;
		}

		public void init()
		{
			// The start time is set before the info models are stamped with
			// UHTimeSystem.PassedTime.
			UHTimeSystem.Instance.SetStartTime();
			// Init Datatypes
			initDeviceInfo();
			initAppInfo();
			initSessionInfo();
			initTelephoneInfo();

			// Game data must be initialised before SetSessionStart appends to it.
			UHDataManager.Get.initGameData();

			UHDataManager.Get.SetSessionStart();

			RequestSessionOpen();

            GetScreenshotList();        

			UHAndroidConnector.Get.InitExceptionHandler();
    		UHAndroidConnector.Get.StartAndroidService();

		}

		//Session Close
		public void SetSessionClose()
		{
			UHLog.Log("UHSessionManager : SetSessionClose");
			// Runs as a coroutine of this component. The network part then runs on UHMainManager.
			StartCoroutine(RequestSessionClose());
		}

		//appPause 매번 호출 되서 시간 간격으로 Pause 만 처리한다.
		private void OnApplicationPause(bool pause)
		{  
			appPause = pause;
			UHLog.Log("UHSessionManager : OnApplicationPause = {0} / {1}", pause, Constants.SdkStatus);

			// Before the SDK is PLAYING, appPause is still updated but Time_Pause and the session
			// are not touched.
			if(Constants.SdkStatus != SDK_STATUS.PLAYING)
				return;

			if(appPause)
			{
				Time_Pause = DateTime.Now;
				SetSessionClose();
			}
			else
			{
				// Pausing at 12:00:00 and resuming at 12:00:04 gives 4, so only the Android timer
				// stops. Resuming at 12:00:30 gives 30 and starts a new session. If no pause was
				// recorded, Time_Pause is DateTime.MinValue and the diff is huge.
				double diff = (DateTime.Now - Time_Pause).TotalSeconds;
				UHLog.Log("OnApplicationPause diff Sec = {0}", diff);
				if(diff < 10) // 10초 이내에 이벤트 발생시 2차 콜백에 대한 처리가 잘못됨으로 발생하는 이벤트는 무시한다.
				{
					UHAndroidConnector.Get.StopTimer();
				}
				else
				{
					updateSessionCount = false;
					// init creates a new session id, increments the count and sends a new open
					// request.
					init();
					RefreshScreenData();
				}
			}
		}

		public void RefreshScreenData()
		{
			UHScreenManager sManager = GetActiveScreenManager();
			if(sManager != null)
				sManager.SetScreenData();
			else
			{
				UHLog.Log("======== UHScreenManager == null ==========");
				// Falls back to the first canvas checker whose own activeSelf is true, regardless
				// of its parents.
				if (UHDataManager.Get.configSO.ui_type == UIType.UGUI)
				{
					UHCanvasEnableChecker[] cCheckers = FindObjectsOfType<UHCanvasEnableChecker>();
					foreach(UHCanvasEnableChecker c in cCheckers)
					{
						if(c.gameObject.activeSelf)
						{
							c.RefreshScreenManager();
							break;
						}
					}
				}
				else
				{
					// The handler must be assigned for NGUI; invoking a null delegate throws.
					refreshNguiScreenHandler();
				}
			}
		}

		public void AddScreenManager(UHScreenManager m)
		{
			if(totalScreenManager.Contains(m)) return;

			totalScreenManager.Add(m);
		}

		/// <summary>
		/// Returns the first active manager in registration order, or null if none is active.
		/// </summary>
		public UHScreenManager GetActiveScreenManager()
		{
			UHScreenManager activeScreenManager = null;
            for(int i = 0; i < totalScreenManager.Count; i++)
            {
                if(totalScreenManager[i].isActive)
                {
                    activeScreenManager = totalScreenManager[i];
                    break;
                }
            }

            return activeScreenManager;
        }

		/// <summary>
		/// Builds the same close request as RequestSessionClose but stores it for later instead of
		/// sending it. SessionCloseBak is assigned before the UHGameDataSO backup calls run.
		/// </summary>
		private void OnBackupProcess()
		{
			SessionCloseReq req = new SessionCloseReq(sessionStatus, deviceInfo, appInfo, sessionInfo, telephoneInfo, userInfo);
			string ActionFlowString = UHGameDataSO.Get.GetActionFlowJsonString();

			req.RequestType = REQEST_TYPE.SESSION_CLOSE;

			SessionCloseBak = new SessionCloseReqBackup{ request = req, afString = ActionFlowString};

			UHGameDataSO.Get.AddBackupRequest();
			UHGameDataSO.Get.MakeBackupFile();
		}

		private void OnApplicationQuit()
		{
			UHLog.Log("UHSessionManager : OnApplicationQuit 1");
			// 종료 전에 종료 처리를 마쳐야 한다. (단, 유저에게 취소의 여유를 주지 않고, 바로 종료처리도 가능하다. (OnApplicationCancelQuit 참고)
			if(!allowQuitting) Application.CancelQuit();

		}

		private void OnApplicationCancelQuit()
		{
			// 게임종료가 취소되었을 때, 처리해야할 동작
			UHLog.Log("UHSessionManager : OnApplicationCancelQuit");
		}
		#endregion

		//#################################################################################################
		//
		// Session 관련 
		//
		//#################################################################################################


		//Session Open
		private void RequestSessionOpen()
		{
			// Telephone info is dropped unless opted in. User info is read from UHDataManager at
			// each request.
			if(!UHDataManager.Get.Use_TelephoneInfo)
				telephoneInfo = null;

			if(!UHDataManager.Get.Use_UserInfo)
				userInfo = null;
			else
				userInfo = UHDataManager.Get.userInfo;

			UHLog.Log("RequestSessionOpen : UserInfo = {0}", userInfo != null ? userInfo.ToString() : "null");

			SessionOpenReq req = new SessionOpenReq(deviceInfo, appInfo, sessionInfo, telephoneInfo, userInfo);
			UHNetworkProcess.Request_SessionOpen(req);
		}

		public void ResponseSessionOpen()
		{

		}
			

        //Get ScreenshotList
        public void GetScreenshotList()
        {
            GetScreenshotListReq req = new GetScreenshotListReq(deviceInfo, appInfo);
			UHNetworkProcess.Request_GetScreenshotList(req);
        }

		public void CheckResendData()
		{
			UHLog.Log("[Resend] hasResendData = {0}", UHGameDataSO.Get.hasResendData());
			// Sends a resend request only when UHGameDataSO reports pending data.
			if(UHGameDataSO.Get.hasResendData())
			{
				UHNetworkProcess.Request_Resend();
			}
		}

		//Session Close
		IEnumerator RequestSessionClose()
		{

			if(!UHDataManager.Get.Use_TelephoneInfo)
				telephoneInfo = null;

			if(!UHDataManager.Get.Use_UserInfo)
				userInfo = null;
			else
				userInfo = UHDataManager.Get.userInfo;
			
			UHLog.Log("RequestSessionClose : UserInfo = {0}", userInfo != null ? userInfo.ToString() : "null");

			SessionCloseReq req = new SessionCloseReq(sessionStatus, deviceInfo, appInfo, sessionInfo, telephoneInfo, userInfo);
			string ActionFlowString = UHGameDataSO.Get.GetActionFlowJsonString();

			req.RequestType = REQEST_TYPE.SESSION_CLOSE;

            // The request is kept in SessionCloseBak before sending, so the last close request
            // stays available.
            SessionCloseBak = new SessionCloseReqBackup{ request = req, afString = ActionFlowString};

            // The request coroutine belongs to UHMainManager. Yielding its Coroutine makes this
            // one wait until the request finishes.
            yield return UHMainManager.Get.StartCoroutine(UHNetworkProcess.Request_SessionClose(req, ActionFlowString));
		}

		//#################################################################################################
		//
		// Screenshot 관련 
		//
		//#################################################################################################

        public void RequestSendScreenShot(ScreenInfo screenInfo, string filePath, string fileName)
        {
			// Screenshots are queued and processing starts at once. Object images from
			// AddObjectRequest wait in the same queue until ExcuteImageTask runs.
			objectTaskList.Enqueue(new SendScreenshotReqTask(new SendScreenShotReq(deviceInfo, appInfo, screenInfo), filePath, fileName));
			ExcuteImageTask();
        }

		public void AddObjectRequest(ScreenInfo s, ObjectInfo o, string p, string n)
		{
			SendObjectImageReq sReq = new SendObjectImageReq(deviceInfo, appInfo, s, o);
			objectTaskList.Enqueue(new SendObjectImageReqTask(sReq, p, n));
		}

		public void ExcuteImageTask()
		{
			if(objectTaskList.Count >0 )
			{
				// The shared queue object is passed to the coroutine. sendObjectCorutine keeps
				// only the coroutine started last.
				sendObjectCorutine = StartCoroutine(UHNetworkProcess.Request_SendObjectImageQueue(objectTaskList));
			}
		}

        public void RequestSendObjectImage(ScreenInfo screenInfo, ObjectInfo objectInfo, string filePath, string fileName)
        {
            // Sends directly and does not use the queue.
            UHNetworkProcess.Request_SendObjectImage(new SendObjectImageReq(deviceInfo, appInfo, screenInfo, objectInfo), filePath, fileName);
        }

        //#################################################################################################
        //
        // Utils
        //
        //#################################################################################################
        public void OnRes(string res)
        {
			UHLog.Log("[From Android] OnRes : {0}", res);
        }


		#region Init Info Datatype

		private void initDeviceInfo()
		{
			deviceInfo = new DevieceInfoModel();
			deviceInfo.brand_Name = SystemInfo.deviceModel;
			deviceInfo.device_Board = SystemInfo.deviceModel; //Build.BOARD;
			// Dashes are removed from the identifier, so an id like "ab-cd" becomes "abcd".
			deviceInfo.device_Id = SystemInfo.deviceUniqueIdentifier.Replace("-","");  //Settings.Secure.getString(getContentResolver(), Settings.Secure.ANDROID_ID);
			deviceInfo.device_Model = SystemInfo.deviceModel; //Build.MODEL;
			deviceInfo.device_Name = SystemInfo.deviceModel; //Build.BRAND;
			deviceInfo.device_Resolution = new Size(Screen.width, Screen.height);
			deviceInfo.device_Dpi = (int)Screen.dpi;

			if(Application.platform == RuntimePlatform.Android)
			{
				// Platform code 1 means Android and 0 means anything else.
				deviceInfo.device_Platform = 1;
			}
			else
			{
				deviceInfo.device_Platform = 0;
			}

			UHDataManager.Get.SetDeviceInfo(deviceInfo);

			// DeviceInfo Log
			string jsonText = UHUtil.GetJsonString(deviceInfo);
			UHLog.Log("DeviceInfo : {0}", jsonText);
		}

		private void initAppInfo()
		{
			appInfo =  new AppInfo();
			appInfo.sdk_version_code = JalvavanInfo.JALVAVAN_SDK_VERSION_CODE;
			appInfo.sdk_version_name = JalvavanInfo.JALVAVAN_SDK_VERSION_NAME;

			UHLog.Log("AppInfo : ");

			UHDataManager.Get.SetAppInfo(appInfo);
		}
			
		private void initSessionInfo()
		{
            // If 5 is stored and the flag is false, the count becomes 6 and is saved. If the flag
            // is already true, the stored 6 is read back unchanged.
            sessionTotalcount = PlayerPrefs.GetInt(Constants.JALVAVAN_SESSION_COUNT, 0);
            UHLog.Log("updateSessionCount = {0} / sessionCount = {1}", updateSessionCount, sessionTotalcount);
            if (!updateSessionCount)
            {
                sessionTotalcount++;

                PlayerPrefs.SetInt(Constants.JALVAVAN_SESSION_COUNT, sessionTotalcount);
                updateSessionCount = true;

            }

			// The session id is a GUID with dashes removed, which gives 32 hex characters. The
			// start time and device time come from separate clock reads. The offset is a TimeSpan
			// string such as "-05:00:00".
			sessionInfo = new SessionInfo
			{
				session_Id = System.Guid.NewGuid().ToString().Replace("-", ""),
				session_Start_Time = UHTimeSystem.GetCurrentUnixTimestampMillis(),
				locale = GetLocaleCode(),
				timeZone_Offset = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).ToString(),
				timeZone_Name = TimeZone.CurrentTimeZone.StandardName,
				upTimeStart = UHTimeSystem.PassedTime,
				deviceTime = UHTimeSystem.GetCurrentUnixTimestampMillis(),
				sessionCount = sessionTotalcount,
				networkStatus = (int)UHUtil.GetNetworkStatus(),
				latestSuccessTimestamp = UHGameDataSO.Get.lastSessionSucessTime
			};

			UHDataManager.Get.SetSessionInfo(sessionInfo);

			// SessionInfo Log
			string jsonText = UHUtil.GetJsonString(sessionInfo);
			UHLog.Log("SessionInfo : {0}", jsonText);
		}

		private void initTelephoneInfo()
		{
			if(!UHDataManager.Get.Use_TelephoneInfo)
				telephoneInfo = null;
		}
		#endregion

		#region Get Device Information

		private int getSDKInt()
		{
			// Returns 0 when the Java class can't be read, for example off Android.
			try{
				using(var version = new AndroidJavaClass("android.os.Build$VERSION"))
				{
					return version.GetStatic<int>("SDK_INT");
				}
			}catch(Exception e)
			{
				UHLog.Log(e.StackTrace);
				return 0;
			}
		}


		public string GetAndroidVersionRelease()
		{
			// Returns an empty string when the JNI lookup throws.
			try{
				IntPtr cls = AndroidJNI.FindClass("android.os.Build$VERSION");
				IntPtr fieldId = AndroidJNI.GetStaticFieldID(cls, "RELEASE", "Ljava/lang/String;");
				return AndroidJNI.GetStaticStringField (cls, fieldId);
			}catch(Exception e)
			{
				UHLog.Log(e.StackTrace);
				return "";
			}
		}

		private string GetLocaleCode()
		{
			// Off Android the code is "kr". On Android it is language and country joined by an
			// underscore, such as "en_US".
			string lang = "kr";

			if(Application.platform == RuntimePlatform.Android)
			{
				using(AndroidJavaClass cls = new AndroidJavaClass("java.util.Locale"))
				{
					if(cls != null)
					{
						using(AndroidJavaObject local = cls.CallStatic<AndroidJavaObject>("getDefault"))
						{
							if(local != null)
							{
								lang = local.Call<string>("getLanguage") + "_" + local.Call<string>("getCountry");
								Debug.Log("Android lang: " + lang);
							}
							else
							{
								Debug.Log("locale null");
							}
						}
					}
					else
					{
						Debug.Log("cls null");
					}
				}
			}

			Debug.Log("Locale: " + lang);
			return lang;
		}

		#endregion

		public int CheckSessionStatus()
		{
			int status = Constants.SESSION_STATUS_TYPE_DEFAULT;
			// Network states not listed below keep the default status.
			switch (UHUtil.GetNetworkStatus())
			{
			case UHNetworkStatus.NETWORK_STATUS_NOT_CONNECTED :
				{
					status = Constants.SESSION_STATUS_TYPE_DEFAULT; break;
				}
			case UHNetworkStatus.NETWORK_STAUTS_CELLULAR :
				{
					// With a resend file pending, cellular and Wi-Fi give different resend
					// statuses; otherwise both give GOOD.
					if (resendFileExsist) status = Constants.SESSION_STATUS_TYPE_RESEND_CELLULAR; else status = Constants.SESSION_STATUS_TYPE_GOOD;
					break;
				}
			case UHNetworkStatus.NETWORK_STATUS_WIFI :
				{
					if (resendFileExsist) status = Constants.SESSION_STATUS_TYPE_RESEND_DONT_KNOW; else status = Constants.SESSION_STATUS_TYPE_GOOD;
					break;
				}
			}
			return status;
		}

		#region Android Callback
		string crashMsg;
		string stackTrace;
		/// <summary>
		/// Expected before SetAndroidCrashstackTrace. If it doesn't arrive first, the crash is
		/// recorded with the previous or a null message.
		/// </summary>
		public void SetAndroidCrashMessage(string str)
		{
			UHLog.Log("SetAndroidCrashMessage : {0}", str);
			crashMsg = str;
		}

		public void SetAndroidCrashstackTrace(string str)
		{
			UHLog.Log("SetAndroidCrashstackTrace : {0}", str);

			stackTrace = str;

			// The crash entry is appended before OnBackupProcess reads the action flow JSON, so
			// the backup is built after it.
			UHDataManager.Get.SetCrashData(crashMsg, stackTrace, LogType.Exception);

			OnBackupProcess();
			UHAndroidConnector.Get.SetAndroidHandleException();
		}

		#endregion
	}

}
