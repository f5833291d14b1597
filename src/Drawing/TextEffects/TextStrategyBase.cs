using System.Drawing;
using System.Drawing.Drawing2D;

namespace QuaveLio.Helper.Forms.Drawing.TextEffects
{
    /// <summary>
    ///  实现各种字体效果策略的抽象基类。
    /// </summary>
    public abstract class TextStrategyBase : ITextStrategy
    {
        /// <summary>
        /// 用于指定文本效果线条的宽度
        /// </summary>
        protected int _thickness;

        /// <summary>
        /// 使用指定的线条宽度初始化文本效果策略。
        /// </summary>
        /// <param name="thickness">文本效果线条的宽度。</param>
        protected TextStrategyBase(int thickness)
        {
            _thickness = thickness;
        }

        #region ITextStrategy 成员

        /// <summary>
        /// 绘制指定的文本字符串以及所选择的形状支撑，为文本字符串赋予文本效果。
        /// </summary>
        /// <param name="graphics">绘图图面。</param>
        /// <param name="fontFamily">用于绘制文本字符串的字体系列。</param>
        /// <param name="fontStyle">用于文本字符串的字体的样式属性。</param>
        /// <param name="fontSize">用于文本字符串的字体的大小（以 em 为单位）。</param>
        /// <param name="text">要绘制的字符串。</param>
        /// <param name="point">表示绘制的文本字符串的原点。</param>
        /// <param name="textFormat">包含格式设置信息的 System.Drawing.StringFormat。</param>
        /// <returns>True if the draw method performed</returns>
        public abstract bool DrawString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Point point, StringFormat textFormat);

        /// <summary>
        /// 绘制指定的文本字符串以及所选择的形状支撑，为文本字符串赋予文本效果。
        /// </summary>
        /// <param name="graphics">绘图图面。</param>
        /// <param name="fontFamily">用于绘制文本字符串的字体系列。</param>
        /// <param name="fontStyle">用于文本字符串的字体的样式属性。</param>
        /// <param name="fontSize">用于文本字符串的字体的大小（以 em 为单位）。</param>
        /// <param name="text">要绘制的字符串。</param>
        /// <param name="rect">位于图面的用于绘制文本字符串的矩形。</param>
        /// <param name="textFormat">包含格式设置信息的 System.Drawing.StringFormat。</param>
        /// <returns>True if the draw method performed</returns>
        public abstract bool DrawString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Rectangle rect, StringFormat textFormat);

        /// <summary>
        /// 计算测量指定文本字符串以及所选择的形状支撑的大小。
        /// </summary>
        /// <param name="graphics">绘图图面。</param>
        /// <param name="fontFamily">用于绘制文本字符串的字体系列。</param>
        /// <param name="fontStyle">用于文本字符串的字体的样式属性。</param>
        /// <param name="fontSize">用于文本字符串的字体的大小（以 em 为单位）。</param>
        /// <param name="text">要绘制的字符串。</param>
        /// <param name="point">表示绘制的文本字符串的原点。</param>
        /// <param name="textFormat">包含格式设置信息的 System.Drawing.StringFormat。</param>
        /// <param name="destWidth">存储计算得出的宽度。</param>
        /// <param name="destHeight">存储计算得出的高度。</param>
        /// <returns>True if the measure method performed</returns>
        public virtual bool MeasureString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Point point, StringFormat textFormat, ref float destWidth, ref float destHeight)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                // The font size is scaled by ChangeFontSize before it goes into the path. So a
                // subclass that overrides the scale factor changes measuring and drawing together,
                // provided its DrawString uses the same conversion.
                path.AddString(text, fontFamily, (int)fontStyle, ChangeFontSize(fontSize), point, textFormat);
                // The width and height are seeded with the origin before the path is measured.
                // MeasureGraphicsPath receives them by ref, and its result replaces or adjusts
                // them.
                destWidth = point.X;
                destHeight = point.Y;
                return MeasureString(graphics, path, ref destWidth, ref destHeight);
            }
        }

        /// <summary>
        /// 计算测量指定文本字符串以及所选择的形状支撑的大小。
        /// </summary>
        /// <param name="graphics">绘图图面。</param>
        /// <param name="fontFamily">用于绘制文本字符串的字体系列。</param>
        /// <param name="fontStyle">用于文本字符串的字体的样式属性。</param>
        /// <param name="fontSize">用于文本字符串的字体的大小（以 em 为单位）。</param>
        /// <param name="text">要绘制的字符串。</param>
        /// <param name="rect">位于图面的用于绘制文本字符串的矩形。</param>
        /// <param name="textFormat">包含格式设置信息的 System.Drawing.StringFormat。</param>
        /// <param name="destWidth">存储计算得出的宽度。</param>
        /// <param name="destHeight">存储计算得出的高度。</param>
        /// <returns>True if the measure method performed</returns>
        public virtual bool MeasureString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Rectangle rect, StringFormat textFormat, ref float destWidth, ref float destHeight)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                // The text wraps and clips inside rect, so the measured bounds depend on the
                // rectangle as well as the text.
                path.AddString(text, fontFamily, (int)fontStyle, ChangeFontSize(fontSize), rect, textFormat);
                // These are seeded with the layout rectangle size. The helper overwrites or
                // adjusts them by ref.
                destWidth = rect.Width;
                destHeight = rect.Height;
                return MeasureString(graphics, path, ref destWidth, ref destHeight);
            }
        }

        /// <summary>
        /// 将字体大小转换为象素大小
        /// </summary>
        /// <param name="fontSize">用于文本字符串的字体的大小（以 em 为单位）。</param>
        /// <returns></returns>
        public virtual float ChangeFontSize(float fontSize)
        {
            // This is a fixed em-to-pixel factor. For example, a 10 em size becomes a path size of
            // 12.6.
            return fontSize * 1.26f;
        }

        /// <summary>
        /// 计算返回指定文本字符串以及所选择的形状支撑在图面的绘制大小。
        /// </summary>
        /// <param name="graphics">绘图图面。</param>
        /// <param name="path">要计算的图形路径。</param>
        /// <param name="destWidth">存储计算得出的宽度。</param>
        /// <param name="destHeight">存储计算得出的高度。</param>
        /// <returns>True if the measure method performed</returns>
        protected bool MeasureString(Graphics graphics, GraphicsPath path, ref float destWidth, ref float destHeight)
        {
            // These are the raw path bounds, without any outline. If this fails, the out values
            // may be left half-updated, and the caller must ignore them when false comes back.
            bool bRes = GraphicsPathHelper.MeasureGraphicsPath(graphics, path, ref destWidth, ref destHeight);
            if (!bRes)
            {
                return false;
            }

            float pixelThickness = 0F;
            float dummy = 0F;
            // _thickness is stored as an int in drawing units. It is converted to pixels for the
            // current Graphics so the padding matches what is drawn. Only the X result is used,
            // and the Y slot is a throwaway.
            bRes = GraphicsPathHelper.ConvertToPixels(graphics, _thickness, 0F, ref pixelThickness, ref dummy);
            if (!bRes)
            {
                return false;
            }

            // The full pixel thickness is added once per axis. For example, a 100 x 20 path with a
            // 2 px outline measures 102 x 22.
            destWidth = destWidth + pixelThickness;
            destHeight = destHeight + pixelThickness;
            return true;
        }

        #endregion
    }
}
