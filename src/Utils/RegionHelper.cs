/*
 * Gives a control a rounded-rectangle window region. A path is built from the bounds, radius and
 * corner style and turned into a Region, which is set on the control; the region it replaces is
 * then disposed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuaveLio.Helper.Forms.Utils
{
    /// <summary>
    /// 控件区域辅助方法
    /// </summary>
    public static class RegionHelper
    {
        /// <summary>
        /// 把控件的区域设为圆角矩形
        /// </summary>
        /// <param name="control">控件</param>
        /// <param name="bounds">区域范围</param>
        /// <param name="radius">圆角半径</param>
        /// <param name="roundStyle">圆角样式</param>
        public static void CreateRegion(Control control, Rectangle bounds, int radius, RoundStyle roundStyle)
        {
            using (GraphicsPath path = GraphicsPathHelper.CreatePath(bounds, radius, roundStyle, false))
            {
                // The old region is kept so it can be disposed once the control already holds the
                // new one.
                Region old = control.Region;
                control.Region = new Region(path);
                if (old != null)
                {
                    old.Dispose();
                }
            }
        }
    }
}
