using System.Drawing;
using System.Runtime.InteropServices;

namespace QuaveLio.Helper.Win32.Struct
{
    /// <summary>
    /// 窗口最大化位置与大小限制
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        /// <summary>
        /// 保留
        /// </summary>
        public Point reserved;

        /// <summary>
        /// 最大化时的大小
        /// </summary>
        public Size maxSize;

        /// <summary>
        /// 最大化时的位置
        /// </summary>
        public Point maxPosition;

        /// <summary>
        /// 拖动时的最小大小
        /// </summary>
        public Size minTrackSize;

        /// <summary>
        /// 拖动时的最大大小
        /// </summary>
        public Size maxTrackSize;
    }
}
