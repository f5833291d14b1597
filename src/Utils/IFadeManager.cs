using System;
using System.Drawing;

namespace QuaveLio.Helper.Forms.Utils
{
    /// <summary>
    /// 渐变管理器
    /// </summary>
    public interface IFadeManager : IDisposable
    {
        /// <summary>
        /// 每帧之后引发
        /// </summary>
        event EventHandler Update;

        /// <summary>
        /// 渐变结束时引发
        /// </summary>
        event EventHandler Completed;

        /// <summary>
        /// 帧数
        /// </summary>
        int FrameCount { get; set; }

        /// <summary>
        /// 每帧的间隔（毫秒）
        /// </summary>
        int Interval { get; set; }

        /// <summary>
        /// 当前帧
        /// </summary>
        int CurrentFrame { get; }

        /// <summary>
        /// 正常状态图片
        /// </summary>
        Bitmap NormalBitmap { get; set; }

        /// <summary>
        /// 悬停状态图片
        /// </summary>
        Bitmap HoverBitmap { get; set; }

        /// <summary>
        /// 图片是否已创建
        /// </summary>
        bool IsCreateFadeBitmap { get; set; }

        /// <summary>
        /// 开始渐变
        /// </summary>
        /// <param name="type">渐变方向</param>
        void Fade(FadeType type);

        /// <summary>
        /// 取消渐变
        /// </summary>
        void Cancel();
    }
}
