namespace RaldaVo
{
    /// <summary>
    /// LOADING until the session open is answered, then PLAYING.
    /// </summary>
    public enum SDK_STATUS
    {
        LOADING,
        PLAYING
    }
}
