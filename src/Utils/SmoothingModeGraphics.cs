/*
 * Switches a Graphics to anti-aliased drawing for the life of a using block. The constructor saves
 * the current smoothing mode and sets AntiAlias, and Dispose writes the saved mode back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QuaveLio.Helper.Forms.Utils
{
    /// <summary>
    /// 在作用域内开启抗锯齿，释放时还原
    /// </summary>
    public class SmoothingModeGraphics : IDisposable
    {
        /// <summary>
        /// 绘图图面
        /// </summary>
        private readonly Graphics _graphics;

        /// <summary>
        /// 原来的平滑模式
        /// </summary>
        private readonly SmoothingMode _oldMode;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="graphics">绘图图面</param>
        public SmoothingModeGraphics(Graphics graphics)
        {
            _graphics = graphics;
            // Dispose restores exactly this saved value, so nested scopes come out right only when
            // they are disposed in reverse order.
            _oldMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
        }

        /// <summary>
        /// 还原平滑模式
        /// </summary>
        public void Dispose()
        {
            _graphics.SmoothingMode = _oldMode;
        }
    }
}
