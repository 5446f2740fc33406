namespace RaldaVo
{
    /// <summary>
    /// The game's UI system; only UGUI is sampled by the SDK itself.
    /// </summary>
    public enum UIType
    {
        UGUI,
        NGUI
    }
}
