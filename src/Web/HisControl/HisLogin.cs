namespace Web.HisControl
{
    /// <summary>
    /// 登录检查。命名空间 Web.Stat 中的页面写 HisControl.HisLogin 时绑定到此类，由它转交 HisControl.HisLogin。
    /// </summary>
    public static class HisLogin
    {
        public static void ChkSession(string strRight)
        {
            global::HisControl.HisLogin.ChkSession(strRight);
        }

        public static void ChkSession()
        {
            global::HisControl.HisLogin.ChkSession();
        }

        public static void SetHeaderNoCache()
        {
            global::HisControl.HisLogin.SetHeaderNoCache();
        }
    }
}
