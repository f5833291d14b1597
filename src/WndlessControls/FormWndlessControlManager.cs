/*
 * Drives window-less controls drawn on one form, drawing the visible ones in collection order from
 * the form's Paint event. Mouse events and hit tests come in through the public methods. Hit tests
 * and mouse moves, presses and releases run Find, which picks the topmost visible control under
 * the point, and the mouse events then run Track, which moves the hover and pressed states and the
 * tool tip. A click fires only when the left button is released over the control it went down on.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace QuaveLio.Helper.Forms.WndlessControls
{
    /// <summary>
    /// 无窗口控件管理器：绘制控件，分派鼠标，命中测试
    /// </summary>
    public class FormWndlessControlManager : IDisposable
    {
        #region private field
        /// <summary>
        /// 所属窗体
        /// </summary>
        private readonly Control _owner;

        /// <summary>
        /// 提示
        /// </summary>
        private readonly ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// 鼠标所在的控件
        /// </summary>
        private WndlessControl _hover;

        /// <summary>
        /// 左键按下的控件
        /// </summary>
        private WndlessControl _pressed;
        #endregion

        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner">所属窗体</param>
        public FormWndlessControlManager(Control owner)
        {
            _owner = owner;
            // The collection sets each added control's Owner to this same form, so a control's
            // Invalidate repaints the form that OwnerPaint draws on.
            this.Controls = new WndlessControlCollection(owner);
            _owner.Paint += new PaintEventHandler(OwnerPaint);
        }
        #endregion

        #region public
        /// <summary>
        /// 控件集合
        /// </summary>
        public WndlessControlCollection Controls { get; private set; }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        public void MouseMove(MouseEventArgs e)
        {
            // While the left button is held, a control shows Pressed only when the pointer is over
            // the control where the press began; any other control under the pointer shows Hover.
            Track(e.Location, e.Button == MouseButtons.Left);
        }

        /// <summary>
        /// 鼠标按下：左键按下的控件成为按下状态
        /// </summary>
        public void MouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // This is set before Track so that Track can mark the control Pressed; a press on
                // empty space stores null.
                _pressed = Find(e.Location);
                Track(e.Location, true);
            }
        }

        /// <summary>
        /// 鼠标放开：在按下的控件上放开时引发其单击事件
        /// </summary>
        public void MouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                WndlessControl pressed = _pressed;
                // The field is cleared before Track so the control drops back to Hover. The saved
                // copy is then compared with the new hover target, so releasing over another
                // control or over empty space raises no click.
                _pressed = null;
                Track(e.Location, false);
                if (pressed != null && pressed == _hover)
                {
                    pressed.OnClick(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 鼠标离开：所有控件回到正常状态，隐藏提示
        /// </summary>
        public void MouseLeave(EventArgs e)
        {
            _hover = null;
            foreach (WndlessControl control in this.Controls)
            {
                control.State = ControlState.Normal;
            }
            ShowToolTip(null);
        }

        /// <summary>
        /// 命中测试：最后加入的可见控件优先
        /// </summary>
        /// <param name="p">窗体坐标</param>
        /// <param name="result">控件的命中测试值，没有控件时为 0</param>
        /// <returns>是否命中控件</returns>
        public bool HistTest(Point p, out int result)
        {
            WndlessControl control = Find(p);
            // The return value, not result, tells whether anything was hit; a hit on a
            // FormWndlessIcon, for example, returns true with HTSYSMENU (3).
            result = control == null ? 0 : control.HitTestCode;
            return control != null;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // A new delegate over the same method and target compares equal to the one added, so
            // this removes the constructor's handler.
            _owner.Paint -= new PaintEventHandler(OwnerPaint);
            _toolTip.Dispose();
        }
        #endregion

        #region private function
        /// <summary>
        /// 按顺序绘制可见控件
        /// </summary>
        private void OwnerPaint(object sender, PaintEventArgs e)
        {
            foreach (WndlessControl control in this.Controls)
            {
                if (control.Visible)
                {
                    control.OnPaint(e.Graphics);
                }
            }
        }

        /// <summary>
        /// 查找点所在的可见控件
        /// </summary>
        private WndlessControl Find(Point p)
        {
            // The search runs from the end, so where controls overlap the one added later wins,
            // matching OwnerPaint, which draws it last and therefore on top.
            for (int i = this.Controls.Count - 1; i >= 0; i--)
            {
                WndlessControl control = this.Controls[i];
                if (control.Visible && control.Bounds.Contains(p))
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// 按鼠标位置更新悬停与按下状态和提示
        /// </summary>
        private void Track(Point p, bool leftDown)
        {
            WndlessControl control = Find(p);
            // Only the control being left is reset. The pressed field is kept, so moving back over
            // the pressed control with the button still down shows Pressed again.
            if (_hover != null && _hover != control)
            {
                _hover.State = ControlState.Normal;
            }
            _hover = control;
            if (control != null)
            {
                control.State = control == _pressed && leftDown ? ControlState.Pressed : ControlState.Hover;
            }
            ShowToolTip(control == null ? null : control.ToolTipText);
        }

        /// <summary>
        /// 显示或去掉提示
        /// </summary>
        private void ShowToolTip(string text)
        {
            // Setting the same text again is skipped, with null compared as empty.
            if (_toolTip.GetToolTip(_owner) != (text ?? string.Empty))
            {
                _toolTip.SetToolTip(_owner, text);
            }
        }
        #endregion
    }
}
