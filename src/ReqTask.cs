namespace RaldaVo
{
    /// <summary>
    /// An image upload waiting in the session manager's queue.
    /// </summary>
    public class ReqTask
    {
        public REQEST_TYPE reqType;
    }
}
