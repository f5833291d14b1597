using System.Drawing;

namespace QuaveLio.Helper.Forms.WndlessControls
{
    /// <summary>
    /// 绘制控制按键
    /// </summary>
    public interface IControlBoxPaint
    {
        /// <summary>
        /// 绘制控制按键
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="bounds">按键区域</param>
        /// <param name="state">状态</param>
        /// <param name="boxStyle">按键种类</param>
        /// <param name="boxOrder">按键位置</param>
        void PaintControlBox(Graphics g, Rectangle bounds, ControlState state, ControlBoxStyle boxStyle, ControlBoxOrder boxOrder);
    }
}
