/*
 * A title-bar control button that draws nothing itself: painting is handed to the owning form
 * through IControlBoxPaint, with the button's bounds, state, kind and position in its group.
 */
using System.Drawing;

namespace QuaveLio.Helper.Forms.WndlessControls
{
    /// <summary>
    /// 标题栏控制按键
    /// </summary>
    public class FormWndlessControlBoxButton : WndlessControl
    {
        /// <summary>
        /// 按键种类
        /// </summary>
        public ControlBoxStyle BoxStyle { get; set; }

        /// <summary>
        /// 按键位置
        /// </summary>
        public ControlBoxOrder BoxOrder { get; set; }

        /// <summary>
        /// 交给所属窗体绘制
        /// </summary>
        protected internal override void OnPaint(Graphics g)
        {
            IControlBoxPaint paint = this.Owner as IControlBoxPaint;
            // An owner that does not implement IControlBoxPaint leaves the button blank.
            if (paint != null)
            {
                paint.PaintControlBox(g, this.Bounds, this.State, this.BoxStyle, this.BoxOrder);
            }
        }
    }
}
