namespace QuaveLio.Helper.Win32
{
    /// <summary>
    /// WM_SYSCOMMAND 的命令
    /// </summary>
    public static class SystemCommand
    {
        /// <summary>
        /// 最小化
        /// </summary>
        public const int SC_MINIMIZE = 0xF020;

        /// <summary>
        /// 最大化
        /// </summary>
        public const int SC_MAXIMIZE = 0xF030;

        /// <summary>
        /// 关闭
        /// </summary>
        public const int SC_CLOSE = 0xF060;

        /// <summary>
        /// 还原
        /// </summary>
        public const int SC_RESTORE = 0xF120;
    }
}
