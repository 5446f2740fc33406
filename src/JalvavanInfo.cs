namespace JalvavanUnity
{
    /// <summary>
    /// The SDK's own version, sent in the app info.
    /// </summary>
    public class JalvavanInfo
    {
        public const int JALVAVAN_SDK_VERSION_CODE = 1;
        public const string JALVAVAN_SDK_VERSION_NAME = "1.0.0";
    }
}
