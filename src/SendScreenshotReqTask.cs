/*
 * Queues one screenshot upload: the request to send and the JPEG beside it, with filePath where it
 * lies and fileName its own name.
 */
namespace RaldaVo
{
    public class SendScreenshotReqTask : ReqTask
    {
        public SendScreenShotReq req;
        public string filePath;
        public string fileName;

        public SendScreenshotReqTask(SendScreenShotReq req, string filePath, string fileName)
        {
            reqType = REQEST_TYPE.SCREENSHOT_UPLOAD;
            this.req = req;
            this.filePath = filePath;
            this.fileName = fileName;
        }
    }
}
