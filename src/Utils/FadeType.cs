namespace QuaveLio.Helper.Forms.Utils
{
    /// <summary>
    /// 渐变方向
    /// </summary>
    public enum FadeType
    {
        /// <summary>
        /// 渐入（正常到悬停）
        /// </summary>
        In,

        /// <summary>
        /// 渐出（悬停到正常）
        /// </summary>
        Out
    }
}
