namespace RaldaVo
{
    /// <summary>
    /// Network reachability as reported in the session info.
    /// </summary>
    public enum UHNetworkStatus
    {
        NETWORK_STATUS_NOT_CONNECTED = 0,
        NETWORK_STAUTS_CELLULAR = 1,
        NETWORK_STATUS_WIFI = 2
    }
}
