using System;
using System.Collections.Generic;
using System.Drawing;
using QuaveLio.Helper.Forms.ControlStyle;

namespace QuaveLio.Helper.Forms.Utils
{
    /// <summary>
    /// 颜色层区域计算
    /// </summary>
    public static class LayerHelper
    {
        /// <summary>
        /// 计算水平层（自上而下）的区域
        /// </summary>
        /// <param name="rect">总区域</param>
        /// <param name="layers">颜色层</param>
        /// <param name="bounds">按顺序加入每层的区域</param>
        public static void CalcHorizontalLayerBounds(Rectangle rect, IList<LayerElement> layers, IList<Rectangle> bounds)
        {
            float percent = 0F;
            foreach (LayerElement layer in layers)
            {
                // Each edge is rounded from the running total, so a layer starts exactly where the
                // one before it ended.
                int top = rect.Y + (int)Math.Round(rect.Height * percent);
                percent += layer.Percent;
                int bottom = rect.Y + (int)Math.Round(rect.Height * percent);
                bounds.Add(new Rectangle(rect.X, top, rect.Width, bottom - top));
            }
        }

        /// <summary>
        /// 计算垂直层（自左而右）的区域
        /// </summary>
        /// <param name="rect">总区域</param>
        /// <param name="layers">颜色层</param>
        /// <param name="bounds">按顺序加入每层的区域</param>
        public static void CalcVerticalLayerBounds(Rectangle rect, IList<LayerElement> layers, IList<Rectangle> bounds)
        {
            float percent = 0F;
            foreach (LayerElement layer in layers)
            {
                int left = rect.X + (int)Math.Round(rect.Width * percent);
                percent += layer.Percent;
                int right = rect.X + (int)Math.Round(rect.Width * percent);
                bounds.Add(new Rectangle(left, rect.Y, right - left, rect.Height));
            }
        }
    }
}
