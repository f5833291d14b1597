/*
 * The base for parts drawn straight onto a form with no window of their own. Each part keeps its
 * position in form coordinates, a hit-test code, a tool tip and a state. Setting State to a new
 * value invalidates only its bounds on the owner. Subclasses draw in OnPaint, which takes form
 * coordinates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaveLio.Helper.Win32;

namespace QuaveLio.Helper.Forms.WndlessControls
{
    /// <summary>
    /// 无窗口控件：画在所属窗体上的标题栏部件
    /// </summary>
    public class WndlessControl
    {
        /// <summary>
        /// 单击事件
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 位置（窗体坐标）
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// 大小
        /// </summary>
        public Size Size { get; set; }

        /// <summary>
        /// 区域（窗体坐标）
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                // Bounds is built from Location and Size on each read, so it follows changes to
                // either.
                return new Rectangle(this.Location, this.Size);
            }
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// 命中测试返回值
        /// </summary>
        public int HitTestCode { get; set; } = HitTestValues.HTCLIENT;

        /// <summary>
        /// 提示文本
        /// </summary>
        public string ToolTipText { get; set; }

        /// <summary>
        /// 状态，改变时重绘
        /// </summary>
        public ControlState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Equal values skip the invalidate, so State can be set on every mouse move
                // without repainting.
                if (_state != value)
                {
                    _state = value;
                    this.Invalidate();
                }
            }
        }
        private ControlState _state;

        /// <summary>
        /// 所属窗体，加入管理器时设置
        /// </summary>
        public Control Owner { get; internal set; }

        /// <summary>
        /// 使所在区域重绘
        /// </summary>
        public void Invalidate()
        {
            // With no owner there is nothing to repaint, so a State change made before the control
            // is added is only stored.
            if (this.Owner != null)
            {
                this.Owner.Invalidate(this.Bounds);
            }
        }

        /// <summary>
        /// 绘制（窗体坐标）
        /// </summary>
        /// <param name="g">Graphics</param>
        protected internal virtual void OnPaint(Graphics g)
        {
        }

        /// <summary>
        /// 引发单击事件
        /// </summary>
        protected internal virtual void OnClick(EventArgs e)
        {
            // The handler is copied to a local so that a handler removed between the check and the
            // call cannot leave a null to invoke.
            EventHandler handler = this.Click;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
