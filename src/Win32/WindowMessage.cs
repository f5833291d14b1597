namespace QuaveLio.Helper.Win32
{
    /// <summary>
    /// 窗口消息
    /// </summary>
    public static class WindowMessage
    {
        /// <summary>
        /// 允许或禁止重绘
        /// </summary>
        public const int WM_SETREDRAW = 0x000B;

        /// <summary>
        /// 获取窗口大小限制
        /// </summary>
        public const int WM_GETMINMAXINFO = 0x0024;

        /// <summary>
        /// 窗口位置已改变
        /// </summary>
        public const int WM_WINDOWPOSCHANGED = 0x0047;

        /// <summary>
        /// 计算非客户区
        /// </summary>
        public const int WM_NCCALCSIZE = 0x0083;

        /// <summary>
        /// 命中测试
        /// </summary>
        public const int WM_NCHITTEST = 0x0084;

        /// <summary>
        /// 非客户区激活状态改变
        /// </summary>
        public const int WM_NCACTIVATE = 0x0086;

        /// <summary>
        /// 非客户区鼠标移动
        /// </summary>
        public const int WM_NCMOUSEMOVE = 0x00A0;

        /// <summary>
        /// 非客户区右键放开
        /// </summary>
        public const int WM_NCRBUTTONUP = 0x00A5;

        /// <summary>
        /// 系统命令
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
    }
}
