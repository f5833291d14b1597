namespace QuaveLio.Helper.Forms.WndlessControls
{
    /// <summary>
    /// 控制按键在按键组中的位置
    /// </summary>
    public enum ControlBoxOrder
    {
        /// <summary>
        /// 最左边
        /// </summary>
        First,

        /// <summary>
        /// 中间
        /// </summary>
        Middle,

        /// <summary>
        /// 最右边
        /// </summary>
        Last,

        /// <summary>
        /// 唯一的按键
        /// </summary>
        All
    }
}
