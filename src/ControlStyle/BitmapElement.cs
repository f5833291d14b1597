using System.Drawing;

namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// 图片条：等宽的各状态帧并排
    /// </summary>
    public class BitmapElement
    {
        /// <summary>
        /// 图片
        /// </summary>
        public Bitmap Bitmap { get; set; }
    }
}
