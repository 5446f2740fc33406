namespace RaldaVo
{
    /// <summary>
    /// UI object kinds that UHUtil.GetObjectType tells apart; NONE objects are not reported.
    /// </summary>
    public enum UI_OBJECT_TYPE
    {
        NONE,
        BUTTON,
        TEXT,
        IMAGE
    }
}
