/*
 * Drives a fade between frame 0 and FrameCount using a WinForms timer. The constructor copies the
 * frame count and interval from the control and wires up the tick handler. Fade asks the control
 * to create its fade bitmaps if they are not yet marked as created, then starts the timer in the
 * requested direction. Each tick moves CurrentFrame one step and raises Update; at the end it
 * stops the timer and raises Completed. CurrentFrame carries over between fades, so reversing in
 * mid-fade continues from the current frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaveLio.Helper.Forms.Utils
{
    /// <summary>
    /// 默认渐变管理器：由计时器逐帧推进
    /// </summary>
    public class DefaultFadeManager : IFadeManager
    {
        #region private field
        /// <summary>
        /// 所属控件
        /// </summary>
        private readonly ISupportFadeControl _control;

        /// <summary>
        /// 计时器
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// 当前渐变方向
        /// </summary>
        private FadeType _fadeType;
        #endregion

        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="control">支持渐变的控件</param>
        public DefaultFadeManager(ISupportFadeControl control)
        {
            _control = control;
            // These values are copied once; later changes on the control are not seen unless these
            // properties are set again.
            this.FrameCount = control.FrameCount;
            this.Interval = control.FadeInterval;
            _timer = new Timer();
            // A WinForms timer raises Tick on the UI thread, so Update and Completed handlers can
            // touch controls directly.
            _timer.Tick += new EventHandler(TimerTick);
        }
        #endregion

        #region IFadeManager 成员
        /// <summary>
        /// 每帧之后引发
        /// </summary>
        public event EventHandler Update;

        /// <summary>
        /// 渐变结束时引发
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// 帧数
        /// </summary>
        public int FrameCount { get; set; }

        /// <summary>
        /// 每帧的间隔（毫秒）
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// 当前帧
        /// </summary>
        public int CurrentFrame { get; private set; }

        /// <summary>
        /// 正常状态图片
        /// </summary>
        public Bitmap NormalBitmap { get; set; }

        /// <summary>
        /// 悬停状态图片
        /// </summary>
        public Bitmap HoverBitmap { get; set; }

        /// <summary>
        /// 图片是否已创建
        /// </summary>
        public bool IsCreateFadeBitmap { get; set; }

        /// <summary>
        /// 开始渐变
        /// </summary>
        /// <param name="type">渐变方向</param>
        public void Fade(FadeType type)
        {
            // Stopping first lets a new direction take over at once; CurrentFrame is not reset.
            _timer.Stop();
            if (!this.IsCreateFadeBitmap)
            {
                _control.CreateFadeBitmap();
                // The control's CreateFadeBitmap is expected to set IsCreateFadeBitmap; if it is
                // still false, the fade completes immediately without any Update.
                if (!this.IsCreateFadeBitmap)
                {
                    OnCompleted();
                    return;
                }
            }

            _fadeType = type;
            // Interval is read on every Fade, so a change applies to the next fade. Timer rejects
            // a value of zero or less.
            _timer.Interval = this.Interval;
            _timer.Start();
        }

        /// <summary>
        /// 取消渐变
        /// </summary>
        public void Cancel()
        {
            _timer.Stop();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
            if (this.NormalBitmap != null)
            {
                this.NormalBitmap.Dispose();
                this.NormalBitmap = null;
            }
            if (this.HoverBitmap != null)
            {
                this.HoverBitmap.Dispose();
                this.HoverBitmap = null;
            }
            // Clearing the flag makes the next bitmap check report that the bitmaps are no longer
            // created.
            this.IsCreateFadeBitmap = false;
        }
        #endregion

        #region private function
        /// <summary>
        /// 计时器：推进一帧
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            bool end;
            if (_fadeType == FadeType.In)
            {
                // For example, with FrameCount 10 and CurrentFrame 7, ticks give 8, 9, 10 and end
                // at 10. If the frame is already at FrameCount, the first tick does not move but
                // still ends the fade.
                if (this.CurrentFrame < this.FrameCount)
                {
                    this.CurrentFrame++;
                }
                end = this.CurrentFrame >= this.FrameCount;
            }
            else
            {
                // Fading out counts down to 0 in the same way, ending on the first tick if the
                // frame is already at 0.
                if (this.CurrentFrame > 0)
                {
                    this.CurrentFrame--;
                }
                end = this.CurrentFrame <= 0;
            }

            // Update fires on every tick, including the last, and always before Completed.
            EventHandler update = this.Update;
            if (update != null)
            {
                update(this, EventArgs.Empty);
            }

            if (end)
            {
                _timer.Stop();
                OnCompleted();
            }
        }

        /// <summary>
        /// 引发渐变结束事件
        /// </summary>
        private void OnCompleted()
        {
            EventHandler handler = this.Completed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
