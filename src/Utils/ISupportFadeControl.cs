using System.Windows.Forms;

namespace QuaveLio.Helper.Forms.Utils
{
    /// <summary>
    /// 支持渐变效果的控件
    /// </summary>
    public interface ISupportFadeControl
    {
        /// <summary>
        /// 是否使用渐变效果
        /// </summary>
        bool UseFade { get; set; }

        /// <summary>
        /// 渐变帧数
        /// </summary>
        int FrameCount { get; set; }

        /// <summary>
        /// 渐变每帧的间隔（毫秒）
        /// </summary>
        int FadeInterval { get; set; }

        /// <summary>
        /// 渐变管理器
        /// </summary>
        IFadeManager FadeManager { get; }

        /// <summary>
        /// 控件本身
        /// </summary>
        Control Owner { get; }

        /// <summary>
        /// 创建渐变用的正常与悬停图片
        /// </summary>
        void CreateFadeBitmap();
    }
}
