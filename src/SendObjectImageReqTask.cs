/*
 * Queues one object image upload: the request to send and the JPEG that goes with it, with
 * filePath where it lies and fileName its own name.
 */
namespace RaldaVo
{
    public class SendObjectImageReqTask : ReqTask
    {
        public SendObjectImageReq req;
        public string filePath;
        public string fileName;

        public SendObjectImageReqTask(SendObjectImageReq req, string filePath, string fileName)
        {
            reqType = REQEST_TYPE.OBJECT_INFO_UPLOAD;
            this.req = req;
            this.filePath = filePath;
            this.fileName = fileName;
        }
    }
}
