/*
 * Keeps undocked child controls from sitting above or to the left of the owner's DisplayRectangle.
 * Layout moves such a control to the display's left or top edge. It never resizes a control and
 * never moves one right of the left edge or below the top edge.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuaveLio.Helper.Forms.Layout
{
    /// <summary>
    /// 扩展布局：使子控件不压在窗体边框和标题栏上
    /// </summary>
    public class LayoutEngineEx
    {
        /// <summary>
        /// 所属控件
        /// </summary>
        private readonly Control _owner;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner">所属控件</param>
        public LayoutEngineEx(Control owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// 把左边或上边超出显示区域的未停靠子控件移入显示区域，大小不变
        /// </summary>
        public void Layout()
        {
            Rectangle display = _owner.DisplayRectangle;
            foreach (Control control in _owner.Controls)
            {
                // Docked controls are placed by their Dock setting, so they are left alone here.
                if (control.Dock != DockStyle.None)
                {
                    continue;
                }

                Point location = control.Location;
                if (location.X < display.Left)
                {
                    location.X = display.Left;
                }
                if (location.Y < display.Top)
                {
                    location.Y = display.Top;
                }
                // Location is reassigned even when unchanged; for example, with a display Left of
                // 8, a control at X=3 moves to X=8.
                control.Location = location;
            }
        }
    }
}
