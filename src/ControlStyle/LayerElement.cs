using System.Drawing;

namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// 颜色层：一条渐变色带
    /// </summary>
    public class LayerElement
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public LayerElement()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="percent">所占比例（0 到 1）</param>
        /// <param name="beginColor">起始颜色</param>
        /// <param name="endColor">结束颜色</param>
        public LayerElement(float percent, Color beginColor, Color endColor)
        {
            this.Percent = percent;
            this.BeginColor = beginColor;
            this.EndColor = endColor;
        }

        /// <summary>
        /// 所占比例（0 到 1）：水平层占高度，垂直层占宽度
        /// </summary>
        public float Percent { get; set; }

        /// <summary>
        /// 起始颜色
        /// </summary>
        public Color BeginColor { get; set; }

        /// <summary>
        /// 结束颜色
        /// </summary>
        public Color EndColor { get; set; }
    }
}
