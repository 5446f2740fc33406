using System;

namespace RaldaVo
{
    /// <summary>
    /// Screens and objects whose images the server already has.
    /// </summary>
    [Serializable]
    public class GetScreenshotListRes : UHResponse
    {
        public ScreenInfo[] screenList;
        public ScreenInfo[] screenObjectList;
    }
}
