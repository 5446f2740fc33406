using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RaldaVo
{
    /// <summary>
    /// The session's action flow and the queue of session closes waiting to be resent. The queue
    /// is kept in FilePath.BACKUP_FILE_PATH so that it survives a restart.
    /// </summary>
    public class UHGameDataSO : ScriptableObject
    {
        private static UHGameDataSO instance;

        public long lastSessionSucessTime = 0;

        private List<ActionFlowModel> actionDataList = new List<ActionFlowModel>();
        private List<SessionCloseReqBackup> resendQueue = new List<SessionCloseReqBackup>();

        public static UHGameDataSO Get
        {
            get
            {
                if (instance == null) instance = CreateInstance<UHGameDataSO>();
                return instance;
            }
        }

        /// <summary>
        /// Starts a new action flow and reads back the closes that earlier runs could not send.
        /// </summary>
        public void init()
        {
            actionDataList.Clear();
            resendQueue = new List<SessionCloseReqBackup>();
            if (File.Exists(FilePath.BACKUP_FILE_PATH))
                resendQueue = UHUtil.ConvertToObject<List<SessionCloseReqBackup>>(File.ReadAllText(FilePath.BACKUP_FILE_PATH));
        }

        public void AddActionData(ActionFlowModel data)
        {
            actionDataList.Add(data);
        }

        public void RemoveLastTabAction()
        {
            int index = actionDataList.FindLastIndex(a => a.actionCode == (int)ActionType.ACTION_INTERACTION_TAB);
            if (index >= 0) actionDataList.RemoveAt(index);
        }

        public string GetActionFlowJsonString()
        {
            return UHUtil.GetJsonString(actionDataList);
        }

        public void ClearActionData()
        {
            actionDataList.Clear();
        }

        public void AddBackupRequest()
        {
            resendQueue.Add(UHMainManager.Get.SessionMgr.SessionCloseBak);
        }

        public void MakeBackupFile()
        {
            File.WriteAllText(FilePath.BACKUP_FILE_PATH, UHUtil.GetJsonString(resendQueue));
        }

        public bool hasResendData()
        {
            return resendQueue.Count > 0;
        }

        public List<SessionCloseReqBackup> GetResendData()
        {
            return resendQueue;
        }

        public void ClearQueue()
        {
            resendQueue.Clear();
            File.Delete(FilePath.BACKUP_FILE_PATH);
        }
    }
}
