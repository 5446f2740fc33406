/*
 * Connects request objects to UHNetwork: each Request_ method picks a response callback and a way
 * to send, and each Response_ method turns the reply into follow-up work. Session open sets the
 * SDK to playing and has the session manager check resend data and finish opening; session close
 * either clears or backs up the action data and then quits the app. Screenshot and object image
 * uploads send one queued task at a time, and each response handler calls
 * SessionMgr.ExcuteImageTask. Static fields carry the last-sent file names from a request to its
 * response.
 */
using UnityEngine;
using RaldaVo;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using JalvavanUnity;

namespace RaldaVo
{
    public class UHNetworkProcess
    {
        /// <summary>
        /// Session Open Request
        /// </summary>
        /// <param name="req">Req.</param>
        public static void Request_SessionOpen(SessionOpenReq req)
        {
			UHNetwork.UHNetworkDelegate<UHResponse> dele = Response_SessionOpen;
            UHNetwork.Get.Request<UHResponse>(req, dele);
        }

		/// <summary>
		/// Converts the reply to SessionOpenRes by a JSON round trip, then sets the transport
		/// method and SDK status and calls the session manager; none of this checks the reply's
		/// status.
		/// </summary>
		public static SessionOpenRes Response_SessionOpen(UHResponse res)
		{
            SessionOpenRes response = UHUtil.ConvertToObject<SessionOpenRes>(UHUtil.GetJsonString(res));
            UHSessionManager.transportMethod = response.transportMethod;
            UHLog.Log("Res : {0}", UHUtil.GetJsonString(response));
            Constants.SdkStatus = SDK_STATUS.PLAYING;
            UHMainManager.Get.SessionMgr.CheckResendData();
            UHMainManager.Get.SessionMgr.ResponseSessionOpen();

            return response;
		}

		/// <summary>
		/// On Android the close is handed to the native connector, and Response_SessionClose is not
		/// called on that path; on other platforms it is posted as a multipart form, and the
		/// callback runs on the reply.
		/// </summary>
		public static IEnumerator Request_SessionClose(SessionCloseReq req, string mFile)
        {
            UHLog.Log("UHSessionManager : Request_SessionClose 4");
            UHNetwork.UHNetworkDelegate<UHResponse> dele = Response_SessionClose;


            if (Application.platform == RuntimePlatform.Android)
            {
                yield return UHMainManager.Get.StartCoroutine(UHNetwork.Get.StartServiceCorutine<UHResponse>(req, mFile, dele));
            }
            else
            {
                yield return UHMainManager.Get.StartCoroutine(UHNetwork.Get.Request<UHResponse>(req, mFile, dele));
            }
		}


		/// <summary>
		/// Any status other than OK, including the FAIL reply made after retries run out, saves the
		/// request for a later resend; either way quitting is then allowed and Application.Quit is
		/// called.
		/// </summary>
		public static SessionCloseRes Response_SessionClose(UHResponse res)
		{
            SessionCloseRes response = UHUtil.ConvertToObject<SessionCloseRes>(UHUtil.GetJsonString(res));
            UHLog.Log("[Response_SessionClose] Res : {0}", UHUtil.GetJsonString(response));

            if (response.status == "OK")
            {
                UHGameDataSO.Get.ClearActionData();
            }
            else
            {
                UHGameDataSO.Get.AddBackupRequest();
                UHGameDataSO.Get.MakeBackupFile();
                UHLog.Log("[Response_SessionClose] ResendData count = {0}", UHGameDataSO.Get.GetResendData().Count);
            }

            UHSessionManager.allowQuitting = true;
            Application.Quit();
            return response;
		}

        /// <summary>
        /// Runs the resend on UHDataManager's coroutine runner; each reply goes to
        /// Response_SessionCloseResend.
        /// </summary>
        public static void Request_Resend()
        {
			UHNetwork.UHNetworkDelegate<UHResponse> dele = Response_SessionCloseResend;
            UHDataManager.Get.StartCoroutine(ResendData(dele));
		}

        /// <summary>
        /// Compare backups sent against replies received; both are shared statics, so a second run
        /// started before the first finishes overwrites resend_ReqCount.
        /// </summary>
        static int resend_ReqCount = 0;
        static int resend_ResCount = 0;
        /// <summary>
        /// Counts replies of any status. With 3 backups resend_ReqCount is 3; the third reply makes
        /// the counts equal, resets both to 0 and clears the queue. With no backups nothing is
        /// sent, so nothing is cleared.
        /// </summary>
        public static SessionCloseRes Response_SessionCloseResend(UHResponse res)
        {
            resend_ResCount++;
            
            if(resend_ReqCount == resend_ResCount)
            {
                resend_ReqCount = 0;
				resend_ResCount = 0;
                UHGameDataSO.Get.ClearQueue();
            }

            return null;
        }

        static IEnumerator ResendData(UHNetwork.UHNetworkDelegate<UHResponse> dele)
        {
            // Copies the stored list so the loop is unaffected if the stored list changes while
            // requests are in flight.
            List<SessionCloseReqBackup> list = new List<SessionCloseReqBackup>(UHGameDataSO.Get.GetResendData());
            resend_ReqCount = list.Count;

            foreach (SessionCloseReqBackup data in list)
            {
                // Set before sending so that MakeURL builds the session close URL and body for
                // each backup.
                data.request.RequestType = REQEST_TYPE.SESSION_CLOSE;
				// Each RequestCorutine is awaited before the next backup goes out, so backups are
				// sent in list order.
				yield return UHMainManager.Get.StartCoroutine(UHNetwork.Get.RequestCorutine<UHResponse>(data.request, data.afString, dele));
            }

            yield return null;
        }


        /// <summary>
        /// Get Screenshot List Request
        /// </summary>
        /// <param name="req">Req.</param>
        public static void Request_GetScreenshotList(GetScreenshotListReq req)
        {
			UHNetwork.UHNetworkDelegate<GetScreenshotListRes> dele = Response_GetScreenshotList;
            UHNetwork.Get.Request<GetScreenshotListRes>(req, dele);
		}

        /// <summary>
        /// Stores the list on UHDataManager only when the status is OK; any other reply is only
        /// logged.
        /// </summary>
        public static GetScreenshotListRes Response_GetScreenshotList(GetScreenshotListRes res)
		{
			UHLog.Log("Response_GetScreenshotList : {0}", UHUtil.GetJsonString(res));

			if (res.status == "OK")
			{
                UHDataManager.Get.SetScreenshotList(res);
			}else{
				
			}

            return res;
		}


        /// <summary>
        /// Set by Request_SendScreenShot and read by its response handler; they hold only the most
        /// recent upload.
        /// </summary>
        static string lastSendFileName = "";
        static string lastSendFilePath = "";


        /// <summary>
        /// Send Screen Shot
        /// </summary>
        /// <returns>The screen shot.</returns>
        public static IEnumerator Request_SendScreenShot(SendScreenShotReq req, string filePath, string fileName) 
		{
            // Replace removes every occurrence of FilePath.EXT_IMAGE, not just a trailing one.
            lastSendFileName = fileName.Replace(FilePath.EXT_IMAGE, "");
            lastSendFilePath = filePath;

			UHNetwork.UHNetworkDelegate<UHResponse> dele = Response_SendScreenShot;
            req.RequestType = REQEST_TYPE.SCREENSHOT_UPLOAD;
            yield return UHMainManager.Get.StartCoroutine(UHNetwork.Get.RequestCorutine_ScreenShot<UHResponse>(req, filePath, fileName, dele));
		}

        /// <summary>
        /// Records the file name on UHDataManager only for OK, but always calls ExcuteImageTask, so
        /// the next queued upload proceeds after a failure too.
        /// </summary>
        public static UHResponse Response_SendScreenShot(UHResponse res)
		{
            if(res.status == "OK")
            {
				try
				{
					UHDataManager.Get.AddScreenShot(lastSendFileName);

					if (File.Exists(lastSendFilePath))
					{
					}
				}
				catch (Exception)
				{

				}
            }


			UHLog.Log("############### Response_SendScreenShot ###########");
			UHMainManager.Get.SessionMgr.ExcuteImageTask();

			return null;
		}

		/// <summary>
		/// True while a queued upload sent by Request_SendObjectImageQueue is in progress.
		/// </summary>
		public static bool isExcuteImageTaskRunning = false;
		private static string lastSendObjectFileName = "";
		private static string lastSendObjectFilePath = "";

		/// <summary>
		/// Sends exactly one task per call. tasks must not be empty, since Queue.Dequeue throws on
		/// an empty queue; a task of any other type is dequeued without being sent.
		/// </summary>
		public static IEnumerator Request_SendObjectImageQueue(Queue<ReqTask> tasks)
		{
			UHLog.Log("############### Request_SendObjectImageQueue : {0}   ###########", tasks.Count);

            isExcuteImageTaskRunning = true;
			ReqTask t = tasks.Dequeue();

            if(t.reqType == REQEST_TYPE.SCREENSHOT_UPLOAD)
            {
				SendScreenshotReqTask r = t as SendScreenshotReqTask;
                yield return UHMainManager.Get.StartCoroutine(UHNetworkProcess.Request_SendScreenShot(r.req, r.filePath, r.fileName));
			}else if(t.reqType == REQEST_TYPE.OBJECT_INFO_UPLOAD){
				SendObjectImageReqTask r = t as SendObjectImageReqTask;
                yield return UHMainManager.Get.StartCoroutine(UHNetworkProcess.Request_SendObjectImage(r.req, r.filePath, r.fileName));
			}

            // Cleared when the first post attempt ends: on a first-try reply the handler has
            // already called ExcuteImageTask while this flag was still true, and after a failure
            // the resend runs later with the flag already false.
            isExcuteImageTaskRunning = false;
            yield return null;
		}

		/// <summary>
		/// Same flow as Request_SendScreenShot, but tagged OBJECT_INFO_UPLOAD, which also shortens
		/// Post's wait to 0.2 seconds.
		/// </summary>
		public static IEnumerator Request_SendObjectImage(SendObjectImageReq req, string filePath, string fileName)
		{
			UHLog.Log("############### Request_SendObjectImage : {0}   ###########", fileName);

			lastSendObjectFileName = fileName.Replace(FilePath.EXT_IMAGE, "");
			lastSendObjectFilePath = filePath;

			UHNetwork.UHNetworkDelegate<UHResponse> dele = Response_SendObjectImage;
			req.RequestType = REQEST_TYPE.OBJECT_INFO_UPLOAD;
            yield return UHMainManager.Get.StartCoroutine(UHNetwork.Get.RequestCorutine_ScreenShot<UHResponse>(req, filePath, fileName, dele));
        }

		/// <summary>
		/// Records the object image only on OK, then always moves on to the next queued upload.
		/// </summary>
		public static UHResponse Response_SendObjectImage(UHResponse res)
		{
			if (res.status == "OK")
			{
				UHDataManager.Get.AddObjectImage(lastSendObjectFileName);
			}


			try
			{
				if (File.Exists(lastSendObjectFilePath))
				{
				}
			}
			catch (Exception)
			{

			}

			UHLog.Log("############### Response_SendObjectImage  ###########");
			UHMainManager.Get.SessionMgr.ExcuteImageTask();

			return null;
		}
	}
}
