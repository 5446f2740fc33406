/*
 * Sets up a UHScreenManager for the UGUI canvas on the same GameObject when it awakes. init
 * measures the canvas RectTransform, derives a control position through UHUtil, builds the manager
 * from those sizes and registers it with the session manager, where UHSessionManager can find it
 * later. GetChildObjects is handed to the manager as its dele callback and turns a parent's active
 * descendants into ObjectInfo records. RefreshScreenManager lets UHSessionManager ask the manager
 * to collect screen data again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RaldaVo
{
    public class UHCanvasEnableChecker : MonoBehaviour
    {
        private UHScreenManager manager;
        public Canvas canvas;
        public int width, height;
        public Vector2 ControlPos;

        private RectTransform rectTransform;
        private Vector3[] worldCorners;

        public ReactiveProperty<bool> isEnable { get; private set; }

        void Awake()
        {
            init(GetComponent<Canvas>());
        }

        /// <summary>
        /// With a config whose ui_type is not UGUI, nothing is set up and manager stays null. When
        /// UHDataManager or its configSO is missing, the check is skipped and setup goes ahead as
        /// for UGUI.
        /// </summary>
        public void init(Canvas c)
        {
            // NGUI 인 경우 실행하지 않음.
            if(UHDataManager.Get != null && UHDataManager.Get.configSO != null)
                if( !UHDataManager.Get.configSO.ui_type.Equals(UIType.UGUI) ) return;

            canvas = c;

            if(rectTransform == null) rectTransform = c.GetComponent<RectTransform>();
            worldCorners = new Vector3[4];
            rectTransform.GetWorldCorners(worldCorners);

            if (rectTransform == null)
            {
                ControlPos = UHUtil.GetControlPos(transform, Screen.width, Screen.height);
            }
            else
            {
                // Sizes are truncated to int, so a rect 1080.6 wide gives width 1080. The same
                // values feed the control position and the manager.
                width = (int)rectTransform.rect.width;
                height = (int)rectTransform.rect.height;
                ControlPos = UHUtil.GetControlPos(transform, width, height);
                if(rectTransform != null)
                {
                    manager = new UHScreenManager(c, this, width, height, (int)ControlPos.x, (int)ControlPos.y );
                    manager.dele += GetChildObjects;
                    // Reading UHMainManager.Get creates the Jalvavan object if none exists, so
                    // registration in practice depends on SessionMgr, which UHMainManager.init
                    // assigns. AddScreenManager ignores a manager that is already registered.
                    if (UHMainManager.Get != null && UHMainManager.Get.SessionMgr != null) UHMainManager.Get.SessionMgr.AddScreenManager(manager);
                }
            }
        }

        private List<ObjectInfo> GetChildObjects(GameObject parent)
        {
            List<ObjectInfo> outList = new List<ObjectInfo>();
            // GetComponentsInChildren without includeInactive returns active components only and
            // includes the parent's own Transform, so the log compares the direct child count with
            // every active node found.
            List<Transform> childList = new List<Transform>(parent.GetComponentsInChildren<Transform>());
            UHLog.Log("Child Count = " + parent.transform.childCount + " / " + childList.Count);

            foreach (Transform child in childList)
            {
                ObjectInfo objectInfo = new ObjectInfo();

                UHRect rect = new UHRect();
                string objectName = child.gameObject.name;

                UI_OBJECT_TYPE objectType = UHUtil.GetObjectType(child.gameObject);
                objectInfo.objectType = objectType.ToString();
                string methodName = "";
                // Only buttons get a method name and a screen rect. Other types keep an empty
                // method name and a default UHRect. The name comes from the first persistent
                // onClick listener, so listeners added from code are not seen.
                if (objectType.Equals(UI_OBJECT_TYPE.BUTTON))
                {
                    Button btn = child.gameObject.GetComponent<Button>();
                    if (btn.onClick.GetPersistentEventCount() > 0) methodName = btn.onClick.GetPersistentMethodName(0);

                    RectTransform rTransform = child.gameObject.GetComponent<RectTransform>();
                    if (rTransform != null)
                    {
                        rect = new UHRect(UHUtil.RectTransformToScreenSpace(rTransform));
                    }
                }

                // A root object has no parent, so an empty string is passed to GetObjectID as its
                // parent name.
                string parentName = child.gameObject.transform.parent != null ? child.gameObject.transform.parent.name : "";
                objectInfo.objectId = UHUtil.GetObjectID(objectInfo.objectType, objectName, parentName, Application.loadedLevelName, methodName);
                objectInfo.rect = rect;

                // Inactive objects and objects of type NONE are dropped after their id has been
                // computed.
                if (child.gameObject.active && !objectInfo.objectType.Equals(UI_OBJECT_TYPE.NONE.ToString()))
                {
                    outList.Add(objectInfo);
                    UHLog.Log("Object ID = {0}, rect = {1}", objectInfo.objectId, objectInfo.rect.ToString());
                }
            }

            return outList;
        }

        public void RefreshScreenManager()
        {
            // manager is null when init returned early for a non-UGUI config, so the refresh then
            // does nothing.
            if (manager != null) manager.SetScreenData();
        }
    }
}
