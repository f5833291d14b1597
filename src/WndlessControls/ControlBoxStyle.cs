namespace QuaveLio.Helper.Forms.WndlessControls
{
    /// <summary>
    /// 控制按键的种类
    /// </summary>
    public enum ControlBoxStyle
    {
        /// <summary>
        /// 关闭
        /// </summary>
        Close,

        /// <summary>
        /// 最大化
        /// </summary>
        Maximize,

        /// <summary>
        /// 还原
        /// </summary>
        Restore,

        /// <summary>
        /// 最小化
        /// </summary>
        Minimize,

        /// <summary>
        /// 帮助
        /// </summary>
        Help
    }
}
