using System.Drawing;

namespace QuaveLio.Helper.Forms.Drawing.TextEffects
{
    /// <summary>
    /// 文本效果策略接口
    /// </summary>
    public interface ITextStrategy
    {
        /// <summary>
        /// 在指定原点绘制带效果的文本。
        /// </summary>
        bool DrawString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Point point, StringFormat textFormat);

        /// <summary>
        /// 在指定矩形内绘制带效果的文本。
        /// </summary>
        bool DrawString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Rectangle rect, StringFormat textFormat);

        /// <summary>
        /// 测量在指定原点绘制的带效果文本的大小。
        /// </summary>
        bool MeasureString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Point point, StringFormat textFormat, ref float destWidth, ref float destHeight);

        /// <summary>
        /// 测量在指定矩形内绘制的带效果文本的大小。
        /// </summary>
        bool MeasureString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Rectangle rect, StringFormat textFormat, ref float destWidth, ref float destHeight);

        /// <summary>
        /// 将字体大小转换为象素大小。
        /// </summary>
        float ChangeFontSize(float fontSize);
    }
}
