using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace RaldaVo
{
    /// <summary>
    /// Records one UGUI canvas as a screen view, and uploads its screenshot and object images
    /// once the server does not hold them yet.
    /// </summary>
    public class UHScreenManager
    {
        public delegate List<ObjectInfo> ObjectListHandler(GameObject parent);
        public ObjectListHandler dele;

        /// <summary>
        /// The screen recorded last; UHUISampler finds tapped objects in it.
        /// </summary>
        public ScreenInfo screenInfo;

        private Canvas canvas;
        private UHCanvasEnableChecker checker;
        private int width, height, x, y;

        public UHScreenManager(Canvas canvas, UHCanvasEnableChecker checker, int width, int height, int x, int y)
        {
            this.canvas = canvas;
            this.checker = checker;
            this.width = width;
            this.height = height;
            this.x = x;
            this.y = y;
        }

        public bool isActive
        {
            get { return canvas.enabled && canvas.gameObject.activeInHierarchy; }
        }

        public void SetScreenData()
        {
            // The id names the screenshot file, and the screenshot list answers screens by name.
            string screenId = Regex.Replace(Application.loadedLevelName + "_" + canvas.name, "[^A-Za-z0-9_-]", "_");
            screenInfo = new ScreenInfo
            {
                screenId = screenId,
                fragmentName = screenId,
                size = new Size(width, height),
                location = new Size(x, y),
                objectInfos = dele(canvas.gameObject)
            };
            UHDataManager.Get.SetScreenInfo(screenInfo);

            if (!UHDataManager.Get.hasScreenInfo(screenId)) checker.StartCoroutine(SendImages(screenInfo));
        }

        /// <summary>
        /// Unity can read the screen only once the frame is rendered.
        /// </summary>
        private IEnumerator SendImages(ScreenInfo info)
        {
            yield return new WaitForEndOfFrame();

            Directory.CreateDirectory(FilePath.IMAGE_PATH);
            foreach (ObjectInfo o in info.objectInfos)
            {
                if (UHDataManager.Get.hasObjectInfo(o.objectId)) continue;

                string objectFile = o.objectId + FilePath.EXT_IMAGE;
                Capture(new Rect(o.rect.l, Screen.height - o.rect.t - o.rect.h, o.rect.w, o.rect.h), FilePath.IMAGE_PATH + objectFile);
                UHMainManager.Get.SessionMgr.AddObjectRequest(info, o, FilePath.IMAGE_PATH + objectFile, objectFile);
            }

            string fileName = info.screenId + FilePath.EXT_IMAGE;
            Capture(new Rect(0, 0, Screen.width, Screen.height), FilePath.IMAGE_PATH + fileName);
            UHMainManager.Get.SessionMgr.RequestSendScreenShot(info, FilePath.IMAGE_PATH + fileName, fileName);
        }

        private static void Capture(Rect area, string path)
        {
            Texture2D texture = new Texture2D((int)area.width, (int)area.height);
            texture.ReadPixels(area, 0, 0);
            texture.Apply();
            File.WriteAllBytes(path, texture.EncodeToJPG());
        }
    }
}
