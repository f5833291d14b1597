/*
 * Runs the Windows Forms message loop in 5 ms steps until a condition holds or the time limit
 * passes, then returns the condition's final value so callers can assert on it.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace QuaveLio.Helper.Forms.Tests
{
    /// <summary>
    /// 测试辅助：处理消息直到条件成立
    /// </summary>
    internal static class Ui
    {
        public static bool Pump(Func<bool> done, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            return done();
        }
    }
}
