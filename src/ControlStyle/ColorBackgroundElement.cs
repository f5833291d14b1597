using System.Collections.Generic;
using System.Drawing;

namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// 颜色背景：边框与颜色层
    /// </summary>
    public class ColorBackgroundElement
    {
        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color BorderColor { get; set; }

        /// <summary>
        /// 内边框颜色
        /// </summary>
        public Color InnerBorderColor { get; set; }

        /// <summary>
        /// 是否绘制内边框
        /// </summary>
        public bool DrawInnerBorder { get; set; }

        /// <summary>
        /// 水平颜色层，自上而下
        /// </summary>
        public IList<LayerElement> HorizontalLayers { get; set; } = new List<LayerElement>();

        /// <summary>
        /// 垂直颜色层，自左而右
        /// </summary>
        public IList<LayerElement> VerticalLayers { get; set; } = new List<LayerElement>();
    }
}
