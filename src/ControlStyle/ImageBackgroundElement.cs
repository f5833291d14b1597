namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// 图片背景
    /// </summary>
    public class ImageBackgroundElement
    {
        /// <summary>
        /// 图片条
        /// </summary>
        public BitmapElement Bitmap { get; set; } = new BitmapElement();

        /// <summary>
        /// 图片条信息
        /// </summary>
        public BitmapInfo BitmapInfo { get; set; } = new BitmapInfo();
    }
}
