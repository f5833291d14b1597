using System;

namespace QuaveLio.Helper.Win32
{
    /// <summary>
    /// Win32 辅助方法
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// 允许或禁止窗口重绘
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        /// <param name="redraw">是否允许重绘</param>
        public static void SetRedraw(IntPtr hWnd, bool redraw)
        {
            NativeMethods.SendMessage(hWnd, WindowMessage.WM_SETREDRAW, new IntPtr(redraw ? 1 : 0), IntPtr.Zero);
        }
    }
}
