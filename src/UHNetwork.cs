/*
 * Sends requests to the tracking server through one shared instance. Each entry point calls init
 * to reload key, device id, session id and dev flag, then MakeURL to turn the request type into a
 * URL and a JSON body. A plain JSON post goes through ObservableWWW; multipart posts put the JSON
 * in field d and a compressed payload or an image in field f, then run through the Post coroutine,
 * which waits, sends and hands the reply to SetResponse. SetResponse either resends from lastUrl
 * and lastForm or deserializes the reply, passes it to UHDataManager and calls the delegate.
 */
using System;
using UnityEngine;
using JalvavanUnity;
using RaldaVo;
using System.Collections;
using UniRx;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace RaldaVo
{
    public class UHNetwork
    {
        private static UHNetwork instance;
        private string api_key;
        private string deviceId;
        private string uuid;

        public bool isDevMode = false;

        private string lastUrl;
        private WWWForm lastForm;

        /// <summary>
        /// Creates the instance lazily on first read; the setter can replace it, and setting null
        /// makes the next read build a fresh one.
        /// </summary>
        public static UHNetwork Get
        {
            get {
                if (instance == null)
                    instance = new UHNetwork();

                return instance;
            }
            set {
                instance = value;
            }
        }

        /// <summary>
        /// Rereads key, device id, session id and the config's server type on every request, so a
        /// new session id applies at once.
        /// </summary>
        public void init()
        {
			api_key = UHDataManager.Get.configSO.GetApiKey();
			deviceId = UHDataManager.Get.deviceInfo.device_Id;
			uuid = UHDataManager.Get.sessionInfo.session_Id;
			isDevMode = UHDataManager.Get.isDevServer;
        }

        /// <summary>
        /// Plain JSON post with no retry: on error the exception is only logged and dele is never
        /// called; on success the body goes to SetResponse as a non-error reply.
        /// </summary>
        public void Request<T>(UHRequest req, UHNetworkDelegate<T> dele)
        {
            init();

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");
            headers.Add("Accept-Encoding", "identity");

            string jsonStr = "";
            // MakeURL fills jsonStr only for types that have a body; for the others it stays
            // empty, and an empty byte array is posted.
            string url = MakeURL(req.RequestType, req, ref jsonStr);

            UHLog.Log("[REQUEST] URL = {0}", url);
            UHLog.Log("[REQUEST]jsonStr = {0}", jsonStr);

            ObservableWWW.Post(url, Encoding.UTF8.GetBytes(jsonStr), headers)
                .Subscribe(
                    result => SetResponse<T>(result, dele, req.RequestType),
                    // onError
                    ex => Debug.LogError(ex)
                );
        }

        /// <summary>
        /// Multipart variant: it finishes when the first Post coroutine ends, and any resends are
        /// started as separate coroutines that this method does not wait for.
        /// </summary>
        public IEnumerator Request<T>(UHRequest req, string afString, UHNetworkDelegate<T> dele) 
        {
            init();

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "multipart/form-data");
            headers.Add("Accept-Encoding", "identity");


            string jsonStr = "";
            string url = MakeURL(req.RequestType, req, ref jsonStr);

            UHLog.Log("[REQUEST] URL = {0}", url);
            UHLog.Log("[REQUEST] afString = {0}", afString);
            UHLog.Log("[REQUEST] jsonStr = {0}", jsonStr);


			// Field d carries the request JSON and field f carries the UTF-8 bytes of afString
			// after UHUtil.Compress, sent as a file named session.dat.
			WWWForm form = new WWWForm();
			form.AddField("d", jsonStr);
			form.AddBinaryData("f", UHUtil.Compress(Encoding.UTF8.GetBytes(afString)), "session.dat", "JSON-gzip");

            yield return UHMainManager.Get.StartCoroutine(Post<T>(url, form, dele, req.RequestType));
        }


        /// <summary>
        /// Nothing is posted from here: the URL, the JSON and the compressed afString are handed to
        /// UHAndroidConnector, its timer is initialised, and the coroutine ends after one frame.
        /// </summary>
        public IEnumerator StartServiceCorutine<T>(UHRequest req, string afString, UHNetworkDelegate<T> dele)
        {
            init();

            string jsonStr = "";
            string url = MakeURL(req.RequestType, req, ref jsonStr);

            UHLog.Log("[SERVICE] URL = {0}", url);
            UHLog.Log("[SERVICE] afString = {0}", afString);

            UHAndroidConnector.Get.SetActionData(url, jsonStr, UHUtil.Compress(Encoding.UTF8.GetBytes(afString)));
            UHAndroidConnector.Get.InitTimer();
            yield return null;
        }


        /// <summary>
        /// Builds the same form as the multipart Request overload, without the logging; ResendData
        /// waits on each call before sending the next backup.
        /// </summary>
        public IEnumerator RequestCorutine<T>(UHRequest req, string afString, UHNetworkDelegate<T> dele)
        {
            init();

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "multipart/form-data");
           	headers.Add("Accept-Encoding", "identity");

            string jsonStr = "";
            string url = MakeURL(req.RequestType, req, ref jsonStr);

            WWWForm form = new WWWForm();
            form.AddField("d", jsonStr);
            form.AddBinaryData("f", UHUtil.Compress(Encoding.UTF8.GetBytes(afString)), "session.dat", "JSON-gzip");

            yield return UHMainManager.Get.StartCoroutine(Post<T>(url, form, dele, req.RequestType));
            yield return null;
        }
        

        /// <summary>
        /// Uploads an image file read whole from filePath, with the request JSON in field d and the
        /// image in field f under fileName.
        /// </summary>
        public IEnumerator RequestCorutine_ScreenShot<T>(UHRequest req, string filePath, string fileName, UHNetworkDelegate<T> dele)
        {
            // If the file is missing, nothing is sent and dele is never called, so no response
            // handler runs for this request.
            if(File.Exists(filePath))
            {
                init();

				Dictionary<string, string> headers = new Dictionary<string, string>();
				headers.Add("Content-Type", "multipart/form-data");
				headers.Add("Accept-Encoding", "identity");

                

				string jsonStr = "";
				string url = MakeURL(req.RequestType, req, ref jsonStr);

				// ReadAllBytes loads the whole file into memory before the form is built.
				byte[] bytes = File.ReadAllBytes(filePath);

				WWWForm form = new WWWForm();
				form.AddField("d", jsonStr);
				form.AddBinaryData("f", bytes, fileName, "image/jpg");

				UHLog.Log("[REQUEST] URL = {0}", url);
				UHLog.Log("[REQUEST] filePath = {0}", filePath);
				UHLog.Log("[REQUEST] jsonStr = {0}", jsonStr);
				UHLog.Log("[REQUEST] bytes = {0}", bytes.Length);

				yield return UHMainManager.Get.StartCoroutine(Post<T>(url, form, dele, req.RequestType));
            }else{
                yield return null;   
            }
        }

		/// <summary>
		/// One counter on the instance is shared by all Post calls; it is reset to 0 on any success
		/// and after the final failure.
		/// </summary>
		int resendCount = 0;

       	/// <summary>
       	/// Waits before each send, resends included, so a request that fails every time spends at
       	/// least 5 seconds over its five attempts at 1 second each, or 1 second at 0.2 seconds each
       	/// for object info uploads.
       	/// </summary>
       	public IEnumerator Post<T>(string url, WWWForm form, UHNetworkDelegate<T> dele, REQEST_TYPE requestType)
       	{
            UHLog.Log("[POST] Resend count = {0}", resendCount);
            float delay = 1.0f;
            if(requestType == REQEST_TYPE.OBJECT_INFO_UPLOAD)
            {
                delay = 0.2f;
            }

            yield return new WaitForSeconds(delay);

			// UnityWebRequest.Post encodes the WWWForm as the request body; a fresh
			// DownloadHandlerBuffer keeps the reply text readable below.
			UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(url, form);
			www.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
			yield return www.Send();

          	// Saved so a failed post can be resent; set after the send, with no yield before
          	// SetResponse reads them, so a retry resends this request.
          	lastUrl = url;
           	lastForm = form;

           	// isError marks transport failures such as a lost connection; a reply with an HTTP
           	// error status is taken as success, and its text is deserialized.
           	bool isError = www.isError;

			if(isError) 
			{
				Debug.LogError(www.error);
                SetResponse<T>(www.error, dele, requestType, isError);
			}else{
				UHLog.Log(www.downloadHandler.text);
				SetResponse<T>(www.downloadHandler.text, dele, requestType, false);
            }

       		yield return null;
       	}

        /// <summary>
        /// Handles both outcomes of a post. For a request that keeps failing, resendCount goes from
        /// 0 to 4 over four resends; the fifth failure sees 4, resets the counter to 0 and reports
        /// FAIL.
        /// </summary>
        private void SetResponse<T>(string result, UHNetworkDelegate<T> dele, REQEST_TYPE requestType, bool isError = false)
        {
            if(isError)
            {
                if (resendCount < 4) 
                {
                    resendCount++;
                    // The resend runs as its own coroutine and is not awaited, so the Post that
                    // failed has already ended when the resend runs.
                    UHMainManager.Get.StartCoroutine(Post<T>(lastUrl, lastForm, dele, requestType));
                } 
                else 
                {
					resendCount = 0;
					// A locally built reply with status FAIL and serverTime 0 takes the place of
					// the server's answer, so UHDataManager and dele still receive a response.
					UHResponse res = new UHResponse();
					res.status = "FAIL";
					res.serverTime = 0;

					UHDataManager.Get.SetResponse(res);

					T resT = (T)Convert.ChangeType(res, typeof(T));
					dele(resT);
				}	 
			}else{
				resendCount = 0;
				UHLog.Log("[Response] Type = {0}, Result = {1}", requestType, result);
				// Json.NET builds T from the body; UHDataManager gets it through an as cast to
				// UHResponse, which yields null when T isn't a UHResponse.
				T resT = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(result);
				UHDataManager.Get.SetResponse(resT as UHResponse);
				dele(resT);
			}
		}

        /// <summary>
        /// Fills jsonStr only for the first five types; the others leave it unchanged. The scroll
        /// view format is returned raw, as no request carries its screen view history id.
        /// </summary>
        public string MakeURL(REQEST_TYPE type, UHRequest req, ref string jsonStr) 
        {
            string rawUrl = "";
            // The host follows isDevMode as the last init call left it, so calling MakeURL without
            // init uses whatever values that earlier call set.
            string host = isDevMode ? UHNetCommon.UHGatewayHost_DEV : UHNetCommon.UHGatewayHost_LIVE;

            UHLog.Log("[MakeURL] REQEST_TYPE = {0}", type);

            switch (type)
            {
			 case REQEST_TYPE.SESSION_OPEN:
                    {
                        // Each of the five cases with a body casts req with as, so req must be the
                        // matching subclass; a mismatch leaves data null, and GetJsonString then
                        // throws.
                        SessionOpenReq data = req as SessionOpenReq;
                        rawUrl = string.Format(UHNetCommon.URLFormat_Session_Open, host, api_key, deviceId, uuid);
                        jsonStr = data.GetJsonString();
                        return rawUrl;
                    }
                case REQEST_TYPE.SESSION_CLOSE:
                    {
                        SessionCloseReq data = req as SessionCloseReq;
                        rawUrl = string.Format(UHNetCommon.URLFormat_Session_Close, host, api_key, deviceId, uuid);
                        jsonStr = data.GetJsonString();
                        return rawUrl;
                    }
                case REQEST_TYPE.GET_SCREENSHOT_LIST:
                    {
                        GetScreenshotListReq data = req as GetScreenshotListReq;
                        rawUrl = string.Format(UHNetCommon.URLFormat_ScreenshotList, host, api_key);
                        jsonStr = data.GetJsonString();
                        return rawUrl;
                    }
                case REQEST_TYPE.SCREENSHOT_UPLOAD:
                    {
                        SendScreenShotReq data = req as SendScreenShotReq;
                        rawUrl = string.Format(UHNetCommon.URLFormat_Screenshot_Upload, host, api_key);
                        jsonStr = data.GetJsonString();
                        return rawUrl;
                    }
				case REQEST_TYPE.OBJECT_INFO_UPLOAD:
					{
						SendObjectImageReq data = req as SendObjectImageReq;
						rawUrl = string.Format(UHNetCommon.URLFormat_ObjectInfo_Upload, host, api_key);
						jsonStr = data.GetJsonString();
						return rawUrl;
                    }

                // These types build only a URL, and jsonStr keeps the value the caller passed in.
                case REQEST_TYPE.SCREENSHOT_DOWNLOAD:
                    {
                        return string.Format(UHNetCommon.URLFormat_Screenshot_Download, host, api_key);
                    }
                case REQEST_TYPE.APPICON_UPLOAD:
                    {
                        return string.Format(UHNetCommon.URLFormat_AppIcon_Upload, host, api_key);
                    }
                case REQEST_TYPE.SCREENSHOT_UPLOAD_BY_SESSION:
                    {
                        return string.Format(UHNetCommon.URLFormat_Screenshot_Upload_bySession, host, api_key, deviceId, uuid);
                    }
                case REQEST_TYPE.SCREENSHOT_UPLOAD_BY_SCROLLVIEW:
                    {
                        return UHNetCommon.URLFormat_Screenshot_Upload_byScrollView;
                    }
                case REQEST_TYPE.REFERRER_TRACKING:
                    {
                        return string.Format(UHNetCommon.URLFormat_Referrer_Tracking, host, api_key, deviceId);
                    }
				case REQEST_TYPE.LINK_FORWARDING:
					{
						return UHNetCommon.URLFormat_Link_Forwarding;
					}
                case REQEST_TYPE.LINK_PING:
                    {
                        return UHNetCommon.URLFormat_Link_Ping;
                    }
                // Unknown types fall through to an empty URL.
                default:
                        break;
            }

            return "";
        }

        [Serializable]
        public class SessionCloseModel
        {
            [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "d")]
            public string jsonData;

            [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "f")]
            public string gzipData;
        }

        /// <summary>
        /// Response callback; it receives the decoded reply, and Request and SetResponse ignore the
        /// value it returns.
        /// </summary>
        public delegate T UHNetworkDelegate<T>(T res);
    }
}
