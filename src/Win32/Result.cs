using System;

namespace QuaveLio.Helper.Win32
{
    /// <summary>
    /// 消息处理结果
    /// </summary>
    public static class Result
    {
        /// <summary>
        /// TRUE（1）
        /// </summary>
        public static readonly IntPtr TRUE = new IntPtr(1);
    }
}
