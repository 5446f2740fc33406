namespace RaldaVo
{
    /// <summary>
    /// Request kinds; UHNetwork.MakeURL picks the URL by this value.
    /// </summary>
    public enum REQEST_TYPE
    {
        SESSION_OPEN,
        SESSION_CLOSE,
        GET_SCREENSHOT_LIST,
        SCREENSHOT_UPLOAD,
        OBJECT_INFO_UPLOAD,
        SCREENSHOT_DOWNLOAD,
        APPICON_UPLOAD,
        SCREENSHOT_UPLOAD_BY_SESSION,
        SCREENSHOT_UPLOAD_BY_SCROLLVIEW,
        REFERRER_TRACKING,
        LINK_FORWARDING,
        LINK_PING
    }
}
