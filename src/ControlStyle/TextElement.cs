using System.Drawing;

namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// 文本样式
    /// </summary>
    public class TextElement
    {
        /// <summary>
        /// 文本颜色
        /// </summary>
        public Color ForeColor { get; set; } = SystemColors.ControlText;
    }
}
