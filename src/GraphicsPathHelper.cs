/*
 * Builds rounded-rectangle paths and converts path sizes into device pixels. CreatePath visits the
 * four corners clockwise from the top left. Each corner becomes an arc or a single point,
 * depending on the RoundStyle flags, and the figure is then closed. MeasureGraphicsPath takes the
 * path's bounding box and passes its width and height to ConvertToPixels. That method scales by
 * PageScale and, for physical units, by DPI divided by units per inch. Both measuring methods
 * signal failure by returning false and leave the ref outputs unassigned in that case.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QuaveLio.Helper.Forms
{
    /// <summary>
    /// 图形路径辅助类
    /// </summary>
    public static class GraphicsPathHelper
    {
        #region public function
        /// <summary>
        /// 创建圆角矩形路径
        /// </summary>
        /// <param name="rect">矩形</param>
        /// <param name="radius">圆角半径</param>
        /// <param name="style">哪些角为圆角</param>
        /// <param name="correction">是否修正（用于画笔描边：右边和下边向内一像素）</param>
        /// <returns>路径</returns>
        public static GraphicsPath CreatePath(Rectangle rect, int radius, RoundStyle style, bool correction)
        {
            GraphicsPath path = new GraphicsPath();
            // The diameter is the side of each corner arc's bounding square; radius 4 gives an 8x8
            // ellipse at every rounded corner.
            int diameter = radius * 2;
            // Correction pulls only the right and bottom edges in by one pixel, because a pen
            // stroke at Right or Bottom lands one pixel outside the rectangle. For example, X=0
            // with Width=100 gives Right 100, which corrected becomes 99.
            int offset = correction ? 1 : 0;
            int right = rect.Right - offset;
            int bottom = rect.Bottom - offset;

            // Corners go clockwise from the top left; a square corner is a single point, which
            // the path joins to its neighbours with straight lines.
            if ((style & RoundStyle.TopLeft) != 0)
            {
                // An arc from 180° sweeping 90° runs from the left edge up to the top edge.
                path.AddArc(rect.X, rect.Y, diameter, diameter, 180F, 90F);
            }
            else
            {
                // A zero-length line puts a single point at the sharp corner.
                path.AddLine(rect.X, rect.Y, rect.X, rect.Y);
            }

            if ((style & RoundStyle.TopRight) != 0)
            {
                // Sweeping from 270° to 360° joins the top edge to the right edge.
                path.AddArc(right - diameter, rect.Y, diameter, diameter, 270F, 90F);
            }
            else
            {
                path.AddLine(right, rect.Y, right, rect.Y);
            }

            if ((style & RoundStyle.BottomRight) != 0)
            {
                // Sweeping from 0° to 90° joins the right edge to the bottom edge.
                path.AddArc(right - diameter, bottom - diameter, diameter, diameter, 0F, 90F);
            }
            else
            {
                path.AddLine(right, bottom, right, bottom);
            }

            if ((style & RoundStyle.BottomLeft) != 0)
            {
                // Sweeping from 90° to 180° joins the bottom edge back toward the left edge.
                path.AddArc(rect.X, bottom - diameter, diameter, diameter, 90F, 90F);
            }
            else
            {
                path.AddLine(rect.X, bottom, rect.X, bottom);
            }

            // Closing the figure draws the left edge from the last corner back to the first.
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// 测量路径在图面上的像素大小
        /// </summary>
        /// <param name="graphics">绘图图面</param>
        /// <param name="path">要测量的路径</param>
        /// <param name="width">返回的宽度（像素）</param>
        /// <param name="height">返回的高度（像素）</param>
        /// <returns>是否成功</returns>
        public static bool MeasureGraphicsPath(Graphics graphics, GraphicsPath path, ref float width, ref float height)
        {
            RectangleF bounds;
            try
            {
                // GetBounds throws ArgumentException on a path it cannot measure; that case is
                // caught and reported as false.
                bounds = path.GetBounds();
            }
            catch (ArgumentException)
            {
                return false;
            }

            // The bounds are in page units, so they still need converting to pixels.
            return ConvertToPixels(graphics, bounds.Width, bounds.Height, ref width, ref height);
        }

        /// <summary>
        /// 将图面单位的长度转换为像素
        /// </summary>
        /// <param name="graphics">绘图图面</param>
        /// <param name="x">横向长度（图面单位）</param>
        /// <param name="y">纵向长度（图面单位）</param>
        /// <param name="pixelX">返回的横向像素</param>
        /// <param name="pixelY">返回的纵向像素</param>
        /// <returns>是否成功</returns>
        public static bool ConvertToPixels(Graphics graphics, float x, float y, ref float pixelX, ref float pixelY)
        {
            // A null surface returns false before either output is written.
            if (graphics == null)
            {
                return false;
            }

            // The lengths are scaled by hand from PageUnit, PageScale and the resolution, which
            // is what the page-to-device transform does.
            float unitsPerInch;
            switch (graphics.PageUnit)
            {
                case GraphicsUnit.World:
                case GraphicsUnit.Display:
                case GraphicsUnit.Pixel:
                    // These units already count pixels, so only PageScale applies.
                    pixelX = x * graphics.PageScale;
                    pixelY = y * graphics.PageScale;
                    return true;
                case GraphicsUnit.Point:
                    unitsPerInch = 72F;
                    break;
                case GraphicsUnit.Inch:
                    unitsPerInch = 1F;
                    break;
                case GraphicsUnit.Document:
                    // Document units are 1/300 inch.
                    unitsPerInch = 300F;
                    break;
                case GraphicsUnit.Millimeter:
                    unitsPerInch = 25.4F;
                    break;
                default:
                    // Any other unit is unsupported and leaves both outputs untouched.
                    return false;
            }

            // For example, 72 points at PageScale 1 and 96 DPI gives 72 × 1 × 96 / 72 = 96 px.
            pixelX = x * graphics.PageScale * graphics.DpiX / unitsPerInch;
            pixelY = y * graphics.PageScale * graphics.DpiY / unitsPerInch;
            return true;
        }
        #endregion
    }
}
