using System;

namespace QuaveLio.Helper.Forms
{
    /// <summary>
    /// 圆角样式
    /// </summary>
    [Flags]
    public enum RoundStyle
    {
        /// <summary>
        /// 无圆角
        /// </summary>
        None = 0,

        /// <summary>
        /// 左上角
        /// </summary>
        TopLeft = 1,

        /// <summary>
        /// 右上角
        /// </summary>
        TopRight = 2,

        /// <summary>
        /// 左下角
        /// </summary>
        BottomLeft = 4,

        /// <summary>
        /// 右下角
        /// </summary>
        BottomRight = 8,

        /// <summary>
        /// 底部两角
        /// </summary>
        Bottom = 12,

        /// <summary>
        /// 四个角
        /// </summary>
        All = 15
    }
}
