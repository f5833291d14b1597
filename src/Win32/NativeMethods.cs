using System;
using System.Runtime.InteropServices;

namespace QuaveLio.Helper.Win32
{
    /// <summary>
    /// user32.dll 函数声明
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// 发送消息并等待处理
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 投递消息，不等待处理
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 获取窗口的系统菜单
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);

        /// <summary>
        /// 显示弹出菜单
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr TrackPopupMenu(IntPtr hMenu, int flags, int x, int y, int reserved, IntPtr hWnd, IntPtr rect);
    }
}
