namespace QuaveLio.Helper.Win32
{
    /// <summary>
    /// WM_NCHITTEST 的返回值
    /// </summary>
    public static class HitTestValues
    {
        /// <summary>
        /// 客户区
        /// </summary>
        public const int HTCLIENT = 1;

        /// <summary>
        /// 标题栏
        /// </summary>
        public const int HTCAPTION = 2;

        /// <summary>
        /// 系统菜单
        /// </summary>
        public const int HTSYSMENU = 3;

        /// <summary>
        /// 左边框
        /// </summary>
        public const int HTLEFT = 10;

        /// <summary>
        /// 右边框
        /// </summary>
        public const int HTRIGHT = 11;

        /// <summary>
        /// 上边框
        /// </summary>
        public const int HTTOP = 12;

        /// <summary>
        /// 左上角
        /// </summary>
        public const int HTTOPLEFT = 13;

        /// <summary>
        /// 右上角
        /// </summary>
        public const int HTTOPRIGHT = 14;

        /// <summary>
        /// 下边框
        /// </summary>
        public const int HTBOTTOM = 15;

        /// <summary>
        /// 左下角
        /// </summary>
        public const int HTBOTTOMLEFT = 16;

        /// <summary>
        /// 右下角
        /// </summary>
        public const int HTBOTTOMRIGHT = 17;
    }
}
