/*
 * Holds button appearance settings and announces changes through two events. Theme, fade and
 * background settings raise StyleChanged, while Text raises ColorChanged. Each setter stores the
 * value and raises its event only when the new value differs from the stored one. For the
 * element-typed properties that comparison is by reference, so editing a member of the current
 * ColorBack or Text object raises nothing. MoveHandlersTo lets a replacement style take over this
 * instance's subscribers.
 */
using System;

namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// 所有 ButtonEx 共用的样式
    /// </summary>
    public class ButtonExStyle
    {
        #region event
        /// <summary>
        /// 样式改变事件
        /// </summary>
        public event EventHandler StyleChanged;

        /// <summary>
        /// 颜色改变事件
        /// </summary>
        public event EventHandler ColorChanged;
        #endregion

        #region property
        /// <summary>
        /// 主题样式
        /// </summary>
        public ThemeStyle ThemeStyle
        {
            get
            {
                return _themeStyle;
            }
            set
            {
                // Assigning the value already stored returns without notifying any listener.
                if (_themeStyle != value)
                {
                    _themeStyle = value;
                    OnStyleChanged();
                }
            }
        }
        private ThemeStyle _themeStyle = ThemeStyle.Color;

        /// <summary>
        /// 是否使用渐变效果
        /// </summary>
        public bool UseFade
        {
            get
            {
                return _useFade;
            }
            set
            {
                if (_useFade != value)
                {
                    _useFade = value;
                    OnStyleChanged();
                }
            }
        }
        private bool _useFade = true;

        /// <summary>
        /// 渐变每帧的间隔（毫秒）
        /// </summary>
        public int FadeInterval
        {
            get
            {
                return _fadeInterval;
            }
            set
            {
                if (_fadeInterval != value)
                {
                    _fadeInterval = value;
                    OnStyleChanged();
                }
            }
        }
        /// <summary>
        /// At the defaults, 10 frames spaced 30 ms apart make a full fade of roughly 300 ms.
        /// </summary>
        private int _fadeInterval = 30;

        /// <summary>
        /// 渐变帧数
        /// </summary>
        public int FrameCount
        {
            get
            {
                return _frameCount;
            }
            set
            {
                if (_frameCount != value)
                {
                    _frameCount = value;
                    OnStyleChanged();
                }
            }
        }
        private int _frameCount = 10;

        /// <summary>
        /// 颜色背景
        /// </summary>
        public ButtonExColorBackgroundElement ColorBack
        {
            get
            {
                return _colorBack;
            }
            set
            {
                // This is a reference comparison, so assigning a new instance with identical
                // colours still raises StyleChanged.
                if (_colorBack != value)
                {
                    _colorBack = value;
                    OnStyleChanged();
                }
            }
        }
        private ButtonExColorBackgroundElement _colorBack = new ButtonExColorBackgroundElement();

        /// <summary>
        /// 图片背景
        /// </summary>
        public ImageBackgroundElement ImageBack
        {
            get
            {
                return _imageBack;
            }
            set
            {
                if (_imageBack != value)
                {
                    _imageBack = value;
                    OnStyleChanged();
                }
            }
        }
        private ImageBackgroundElement _imageBack = new ImageBackgroundElement();

        /// <summary>
        /// 文本样式
        /// </summary>
        public TextElement Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    // Text changes go to ColorChanged rather than StyleChanged, so listeners can
                    // tell a text colour change apart from other style changes.
                    OnColorChanged();
                }
            }
        }
        private TextElement _text = new TextElement();
        #endregion

        #region internal function
        /// <summary>
        /// 把事件订阅移到新样式
        /// </summary>
        /// <param name="style">新样式</param>
        internal void MoveHandlersTo(ButtonExStyle style)
        {
            // Adding a null delegate with += does nothing, so this works when there are no
            // subscribers. Clearing the fields afterwards stops this old style from raising
            // anything to the moved handlers.
            style.StyleChanged += this.StyleChanged;
            style.ColorChanged += this.ColorChanged;
            this.StyleChanged = null;
            this.ColorChanged = null;
        }
        #endregion

        #region private function
        /// <summary>
        /// 引发样式改变事件
        /// </summary>
        private void OnStyleChanged()
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler handler = this.StyleChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 引发颜色改变事件
        /// </summary>
        private void OnColorChanged()
        {
            EventHandler handler = this.ColorChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
