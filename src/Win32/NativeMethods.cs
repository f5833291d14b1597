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
    }
}
