/*
 * Supplies default colour backgrounds for the Normal, Hover, Pressed and Disabled button states.
 * Each state is built by CreateElement from an outer border colour, a semi-transparent white inner
 * border and two gradient bands stacked top to bottom. Each property gets its own instance, so
 * editing one state's layers leaves the others unchanged.
 */
using System.Drawing;

namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// ButtonEx 各状态的颜色背景
    /// </summary>
    public class ButtonExColorBackgroundElement
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        public ColorBackgroundElement Normal { get; set; } = CreateElement(Color.FromArgb(112, 112, 112), Color.FromArgb(250, 250, 250), Color.FromArgb(236, 236, 236), Color.FromArgb(221, 221, 221), Color.FromArgb(207, 207, 207));

        /// <summary>
        /// 鼠标悬停状态
        /// </summary>
        public ColorBackgroundElement Hover { get; set; } = CreateElement(Color.FromArgb(60, 127, 177), Color.FromArgb(234, 246, 253), Color.FromArgb(217, 240, 252), Color.FromArgb(190, 230, 253), Color.FromArgb(167, 217, 245));

        /// <summary>
        /// 鼠标按下状态
        /// </summary>
        public ColorBackgroundElement Pressed { get; set; } = CreateElement(Color.FromArgb(44, 98, 139), Color.FromArgb(194, 228, 246), Color.FromArgb(171, 218, 243), Color.FromArgb(128, 199, 238), Color.FromArgb(102, 183, 227));

        /// <summary>
        /// 禁用状态
        /// </summary>
        public ColorBackgroundElement Disabled { get; set; } = CreateElement(Color.FromArgb(173, 178, 181), Color.FromArgb(244, 244, 244), Color.FromArgb(244, 244, 244), Color.FromArgb(234, 234, 234), Color.FromArgb(234, 234, 234));

        /// <summary>
        /// 创建上下两层渐变的颜色背景
        /// </summary>
        private static ColorBackgroundElement CreateElement(Color border, Color topBegin, Color topEnd, Color bottomBegin, Color bottomEnd)
        {
            ColorBackgroundElement element = new ColorBackgroundElement();
            element.BorderColor = border;
            // White at alpha 180 of 255 lets part of the fill show through the inner highlight
            // line.
            element.InnerBorderColor = Color.FromArgb(180, Color.White);
            element.DrawInnerBorder = true;
            // The two bands take 0.5 each and together cover the full height. The top band fades
            // from topBegin to topEnd and the bottom band from bottomBegin to bottomEnd.
            element.HorizontalLayers.Add(new LayerElement(0.5F, topBegin, topEnd));
            element.HorizontalLayers.Add(new LayerElement(0.5F, bottomBegin, bottomEnd));
            return element;
        }
    }
}
