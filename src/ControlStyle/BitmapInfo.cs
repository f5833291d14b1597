using System.Windows.Forms;

namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// 图片条信息
    /// </summary>
    public class BitmapInfo
    {
        /// <summary>
        /// 帧数
        /// </summary>
        public int Count { get; set; } = 5;

        /// <summary>
        /// 九宫格边距
        /// </summary>
        public Padding Padding { get; set; } = new Padding(4);

        /// <summary>
        /// 各状态的帧序号
        /// </summary>
        public BitmapStateIndex StateIndex { get; set; } = new BitmapStateIndex();
    }
}
