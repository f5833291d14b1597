/*
 * Starts the demo: enables visual styles, then runs the message loop on this STA thread until the
 * DemoForm window closes.
 */
using System;
using System.Windows.Forms;

namespace Demo
{
    /// <summary>
    /// 示例程序入口
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// 入口
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new DemoForm());
        }
    }
}
