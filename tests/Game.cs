using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using JalvavanUnity;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using RaldaVoExample;
using TrackingServerStub;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RaldaVo.Tests
{
    /// <summary>
    /// One game on the engine stand-in, its persistent data and a tracking server replacement on
    /// 127.0.0.1, all in a temporary folder. NewProcess starts the game over as a new run would.
    /// </summary>
    public class Game : IDisposable
    {
        /// <summary>
        /// Read once when the type loads, and restored by Dispose; if TZ was unset, this is null,
        /// and setting null removes the variable again.
        /// </summary>
        static readonly string machineTimeZone = Environment.GetEnvironmentVariable("TZ");
        public const string UGUI_DEVELOP = "{\"ui_type\":\"UGUI\",\"server_type\":\"DEVELOP\",\"app_version_name\":\"2.0\",\"api_key\":\"test-key\"}";
        public readonly List<string> Logs = new List<string>();
        public readonly string Root = Path.Combine(Path.GetTempPath(), "raldavo-" + Guid.NewGuid().ToString("N"));
        private WebApplication server;

        public Game(string config = UGUI_DEVELOP, bool serverUp = true)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Constants.ASSET_PATH_CONFIG));
            // A null config deletes the file, so the SDK starts with no config.
            if (config == null) File.Delete(Constants.ASSET_PATH_CONFIG);
            else File.WriteAllText(Constants.ASSET_PATH_CONFIG, config);
            if (serverUp) StartServer();
            else UHNetCommon.UHGatewayHost_DEV = "http://127.0.0.1:" + UnusedPort();
            NewProcess();
        }

        public string Url { get { return server.Urls.First(); } }

        public void StartServer()
        {
            // Port 0 lets the server choose a free port; Url then reads the first address the
            // server reports.
            server = TrackingServer.Start("http://127.0.0.1:0", Path.Combine(Root, "server"));
            UHNetCommon.UHGatewayHost_DEV = Url;
        }

        public void NewProcess()
        {
            EngineLoop.Reset();
            Application.persistentDataPath = Path.Combine(Root, "data");
            // Clears the SDK's static instances and collected lists, so the next run shares none
            // of them with the last one; Root and the config file are left in place.
            UHMainManager.Get = null;
            UHNetwork.Get = null;
            BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            typeof(UHGameDataSO).GetField("instance", statics).SetValue(null, null);
            typeof(UHAndroidConnector).GetField("instance", statics).SetValue(null, null);
            ((List<string>)typeof(UHDataManager).GetField("collectedScreenList", statics).GetValue(null)).Clear();
            ((List<string>)typeof(UHDataManager).GetField("collectedObjectList", statics).GetValue(null)).Clear();
            // Each run adds a handler that appends the message text; this class never clears Logs,
            // so the list spans every run of one test.
            Application.logMessageReceived += (condition, trace, type) => Logs.Add(condition);
        }

        /// <summary>
        /// Starts the SDK as the example does and runs frames until the session is open.
        /// </summary>
        public bool Start(bool withMenu = false)
        {
            UHMainManager.Get.init();
            if (withMenu) Program.BuildMenuScene();
            return Until(() => Constants.SdkStatus == SDK_STATUS.PLAYING);
        }

        public bool Until(Func<bool> done, float seconds = 15f)
        {
            // Frames stops when the time limit runs out or once done holds; the result is done
            // checked once more, not whether time ran out.
            Program.Frames(seconds, done);
            return done();
        }

        public bool Quit()
        {
            UHMainManager.Get.Quit();
            return Until(() => EngineLoop.HasQuit);
        }

        /// <summary>
        /// What the server kept: "open" and "close" requests, oldest first.
        /// </summary>
        public List<JObject> Received(string kind)
        {
            string folder = Path.Combine(Root, "server", "test-key", "sessions");
            if (!Directory.Exists(folder)) return new List<JObject>();
            // Files are matched by kind in their names and ordered by last write time, so index 0
            // is the oldest.
            return Directory.GetFiles(folder, "*-" + kind + "-*.json").OrderBy(f => File.GetLastWriteTimeUtc(f)).Select(f => JObject.Parse(File.ReadAllText(f))).ToList();
        }

        public int Uploads(string folder)
        {
            string path = Path.Combine(Root, "server", "test-key", folder);
            return Directory.Exists(path) ? Directory.GetFiles(path, "*.jpg").Length : 0;
        }

        public static JArray Flow()
        {
            return JArray.Parse(UHGameDataSO.Get.GetActionFlowJsonString());
        }

        public static List<JToken> Entries(JArray flow, int code)
        {
            return flow.Where(e => (int)e["c"] == code).ToList();
        }

        /// <summary>
        /// Puts the machine in the given time zone, as a device abroad would be.
        /// </summary>
        public static void SetTimeZone(string name)
        {
            // Clearing both the cached zone data and the private TimeZone cache makes local time
            // in this process follow the new TZ.
            Environment.SetEnvironmentVariable("TZ", name);
            TimeZoneInfo.ClearCachedData();
            typeof(TimeZone).GetMethod("ResetTimeZone", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        static int UnusedPort()
        {
            // Binding port 0 lets the system choose a free port, which is released again before
            // the method returns.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (server != null) server.StopAsync().Wait();
            EngineLoop.Reset();
            SetTimeZone(machineTimeZone);
            // An IOException while deleting leaves the folder in place rather than failing the
            // test.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
