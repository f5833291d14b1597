/*
 * Static GDI+ helpers for colour backgrounds, rounded borders, aligned text and semi-transparent
 * images. DrawColorBackgroundElement clips to a rounded path and fills each layer of a
 * ColorBackgroundElement. Each layer goes into the caller-supplied rectangle at the same index.
 * DrawBorder strokes the same path shape, with an optional second outline inset by one pixel.
 * DrawTextElement turns a ContentAlignment into StringFormat alignments.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using QuaveLio.Helper.Forms.ControlStyle;

namespace QuaveLio.Helper.Forms.Utils
{
    /// <summary>
    /// 绘制辅助方法
    /// </summary>
    public static class DrawHelper
    {
        /// <summary>
        /// 在圆角区域内绘制颜色层，先水平层后垂直层
        /// </summary>
        /// <param name="g">绘图图面</param>
        /// <param name="rect">区域</param>
        /// <param name="roundStyle">圆角样式</param>
        /// <param name="radius">圆角半径</param>
        /// <param name="element">颜色背景</param>
        /// <param name="horizontalBounds">水平层的区域</param>
        /// <param name="verticalBounds">垂直层的区域</param>
        public static void DrawColorBackgroundElement(Graphics g, Rectangle rect, RoundStyle roundStyle, int radius, ColorBackgroundElement element, IList<Rectangle> horizontalBounds, IList<Rectangle> verticalBounds)
        {
            using (GraphicsPath path = GraphicsPathHelper.CreatePath(rect, radius, roundStyle, false))
            {
                // The caller's clip is saved, intersected with the path and put back after
                // filling, so the caller's drawing area is unchanged afterwards.
                Region oldClip = g.Clip;
                g.SetClip(path, CombineMode.Intersect);
                // Horizontal layers use a vertical gradient and are filled first, so vertical
                // layers paint over them where the two overlap.
                FillLayers(g, element.HorizontalLayers, horizontalBounds, LinearGradientMode.Vertical);
                FillLayers(g, element.VerticalLayers, verticalBounds, LinearGradientMode.Horizontal);
                g.Clip = oldClip;
                oldClip.Dispose();
            }
        }

        /// <summary>
        /// 绘制圆角边框，可带内边框
        /// </summary>
        /// <param name="g">绘图图面</param>
        /// <param name="rect">区域</param>
        /// <param name="roundStyle">圆角样式</param>
        /// <param name="radius">圆角半径</param>
        /// <param name="borderColor">边框颜色</param>
        /// <param name="innerBorderColor">内边框颜色</param>
        /// <param name="drawInnerBorder">是否绘制内边框</param>
        public static void DrawBorder(Graphics g, Rectangle rect, RoundStyle roundStyle, int radius, Color borderColor, Color innerBorderColor, bool drawInnerBorder)
        {
            using (GraphicsPath path = GraphicsPathHelper.CreatePath(rect, radius, roundStyle, false))
            using (Pen pen = new Pen(borderColor))
            {
                g.DrawPath(pen, path);
            }

            if (drawInnerBorder)
            {
                // Inflate(-1, -1) shrinks each side by one pixel: 100x30 at (0, 0) becomes 98x28
                // at (1, 1), with the same radius. Rectangle is a struct, so the caller's value is
                // not changed.
                rect.Inflate(-1, -1);
                using (GraphicsPath path = GraphicsPathHelper.CreatePath(rect, radius, roundStyle, false))
                using (Pen pen = new Pen(innerBorderColor))
                {
                    g.DrawPath(pen, path);
                }
            }
        }

        /// <summary>
        /// 按对齐方式绘制单行文本
        /// </summary>
        /// <param name="g">绘图图面</param>
        /// <param name="rect">区域</param>
        /// <param name="text">文本</param>
        /// <param name="font">字体</param>
        /// <param name="align">对齐方式</param>
        /// <param name="useMnemonic">是否把 &amp; 显示为下划线</param>
        /// <param name="element">文本样式</param>
        public static void DrawTextElement(Graphics g, Rectangle rect, string text, Font font, ContentAlignment align, bool useMnemonic, TextElement element)
        {
            // GDI+ takes an empty layout rectangle as one without limits, so it is drawn as nothing.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            using (Brush brush = new SolidBrush(element.ForeColor))
            {
                // Show underlines the character after an ampersand; None draws the ampersand as
                // written.
                format.HotkeyPrefix = useMnemonic ? HotkeyPrefix.Show : HotkeyPrefix.None;
                format.Trimming = StringTrimming.EllipsisCharacter;
                // The left column of alignments maps to Near, the right column to Far, and
                // anything else to Center. For example, MiddleRight gives horizontal Far and
                // vertical Center.
                format.Alignment = ToStringAlignment(align & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft),
                    align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight));
                format.LineAlignment = ToStringAlignment(align & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight),
                    align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight));
                // NoWrap with EllipsisCharacter keeps the text on one line and ends it with an
                // ellipsis when it is too wide.
                g.DrawString(text, font, brush, rect, format);
            }
        }

        /// <summary>
        /// 以透明度绘制图片
        /// </summary>
        /// <param name="g">绘图图面</param>
        /// <param name="rect">区域</param>
        /// <param name="image">图片</param>
        /// <param name="alpha">透明度（0 到 1）</param>
        public static void DrawAlphaImage(Graphics g, Rectangle rect, Image image, float alpha)
        {
            ColorMatrix matrix = new ColorMatrix();
            // A new ColorMatrix is the identity, and Matrix33 scales the alpha channel; 0.5 draws
            // every pixel at half its opacity.
            matrix.Matrix33 = alpha;
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix);
                // The whole source image is scaled into rect.
                g.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// 填充各颜色层，跳过空区域
        /// </summary>
        private static void FillLayers(Graphics g, IList<LayerElement> layers, IList<Rectangle> bounds, LinearGradientMode mode)
        {
            // Layers and rectangles are paired by index; surplus entries in either list are
            // ignored.
            for (int i = 0; i < layers.Count && i < bounds.Count; i++)
            {
                Rectangle bound = bounds[i];
                // LinearGradientBrush rejects a zero-sized rectangle, so empty bounds are skipped.
                if (bound.Width <= 0 || bound.Height <= 0)
                {
                    continue;
                }

                using (Brush brush = new LinearGradientBrush(bound, layers[i].BeginColor, layers[i].EndColor, mode))
                {
                    g.FillRectangle(brush, bound);
                }
            }
        }

        /// <summary>
        /// 由对齐方式的前后两部分得到字符串对齐
        /// </summary>
        private static StringAlignment ToStringAlignment(ContentAlignment near, ContentAlignment far)
        {
            // Near is checked first, and Center is the result only when neither side flag is
            // present.
            if (near != 0)
            {
                return StringAlignment.Near;
            }
            return far != 0 ? StringAlignment.Far : StringAlignment.Center;
        }
    }
}
