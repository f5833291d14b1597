namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// 主题样式
    /// </summary>
    public enum ThemeStyle
    {
        /// <summary>
        /// 颜色层绘制
        /// </summary>
        Color,

        /// <summary>
        /// 背景图片条绘制
        /// </summary>
        BackImage,

        /// <summary>
        /// 图片集绘制
        /// </summary>
        Images
    }
}
