/*
 * Draws a title-bar text in the owning form's ForeColor on one line, vertically centred in its
 * bounds and cut with an ellipsis when it does not fit.
 */
using System.Drawing;

namespace QuaveLio.Helper.Forms.WndlessControls
{
    /// <summary>
    /// 标题栏文本
    /// </summary>
    public class FormWndlessTitle : WndlessControl
    {
        /// <summary>
        /// 文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 字体
        /// </summary>
        public Font Font { get; set; }

        /// <summary>
        /// 以窗体前景色单行绘制，左对齐、垂直居中，过长时显示省略号
        /// </summary>
        protected internal override void OnPaint(Graphics g)
        {
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            using (Brush brush = new SolidBrush(this.Owner.ForeColor))
            {
                // Horizontal alignment keeps the StringFormat default of Near, which gives the
                // left alignment.
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                g.DrawString(this.Text, this.Font, brush, this.Bounds, format);
            }
        }
    }
}
