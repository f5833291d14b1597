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
    }
}
