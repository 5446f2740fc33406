namespace RaldaVo
{
    /// <summary>
    /// Picks the develop or live tracking host.
    /// </summary>
    public enum ServerType
    {
        DEVELOP,
        LIVE
    }
}
