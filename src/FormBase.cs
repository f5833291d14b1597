/*
 * Makes a Windows Form draw and manage its own caption, border and control box, with the whole
 * window treated as client area. WM_NCCALCSIZE is not passed to the base, WM_NCPAINT is dropped
 * except on Mono, and SizeFromClientSize returns its input, so window size and client size are the
 * same. WM_NCHITTEST maps an invisible BorderPadding band to resize edges and defers everything
 * else to a FormWndlessControlManager. That manager holds an icon, a title and four buttons, which
 * CreateWndlessControls rebuilds from RealClientRect on every resize. When maximized,
 * CalcDeltaRect measures how far the window overhangs the working area, and region, layout and the
 * windowless controls use that to skip the hidden strip. The constructor creates the manager
 * before InitCore, and EndInit lays out the form and then enforces the minimum size.
 */
namespace QuaveLio.Helper.Forms
{
    using QuaveLio.Helper.Forms.Attributes;
    using QuaveLio.Helper.Forms.Layout;
    using QuaveLio.Helper.Forms.Theme;
    using QuaveLio.Helper.Forms.Utils;
    using QuaveLio.Helper.Forms.WndlessControls;
    using QuaveLio.Helper.Win32;
    using QuaveLio.Helper.Win32.Struct;
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// 窗体基类
    /// </summary>
    public abstract class FormBase : Form, IControlBoxPaint, IOpacityForm, ISupportInitialize
    {
        #region private field
        /// <summary>
        /// WM_NCPAINT消息
        /// </summary>
        private const int WM_NCPAINT = 0x0085;

        /// <summary>
        /// 绘制标题栏消息
        /// </summary>
        private const int WM_NCUAHDRAWCAPTION = 0x00AE;

        /// <summary>
        /// 绘制边框消息
        /// </summary>
        private const int WM_NCUAHDRAWFRAME = 0x00AF;

        /// <summary>
        /// 弹出菜单返回命令
        /// </summary>
        private const int TPM_RETURNCMD = 0x0100;

        /// <summary>
        /// 是否激活
        /// </summary>
        private bool _bActivated = false;

        /// <summary>
        /// 是否绘制失效区域
        /// </summary>
        private bool _drawDeactived;

        /// <summary>
        /// 是否支持任意区域拖动窗体
        /// </summary>
        private bool _canDragAnyWhere = false;

        /// <summary>
        /// 失效区域
        /// </summary>
        private Rectangle _deltaRect = new Rectangle();

        /// <summary>
        /// 是否已经再WmWindowPosChanged消息中
        /// </summary>
        private int _inWmWindowPosChanged;

        /// <summary>
        /// 是否已经设置客户区
        /// </summary>
        private bool _clientSizeSet;

        /// <summary>
        /// 最小客户区大小
        /// </summary>
        private Size _minimumClientSize;

        /// <summary>
        /// 最大可用客户区大小
        /// </summary>
        private Size _maximumClientSize;

        /// <summary>
        /// 主题限制最小窗体大小
        /// </summary>
        private Size _themeMinimumSize;

        /// <summary>
        /// WndlessManager
        /// </summary>
        private FormWndlessControlManager _wndlessControlManager;

        /// <summary>
        /// Icon
        /// </summary>
        private FormWndlessIcon _wndlessIcon;

        /// <summary>
        /// Title
        /// </summary>
        private FormWndlessTitle _wndlessTitle;

        /// <summary>
        /// 关闭按键
        /// </summary>
        private FormWndlessControlBoxButton _wndlessCloseBox;

        /// <summary>
        /// 最小化按键
        /// </summary>
        private FormWndlessControlBoxButton _wndlessMinimizeBox;

        /// <summary>
        /// 最大化按键
        /// </summary>
        private FormWndlessControlBoxButton _wndlessMaximizeBox;

        /// <summary>
        /// 帮助按键
        /// </summary>
        private FormWndlessControlBoxButton _wndlessHelpBox;

        /// <summary>
        /// 是否发生偏移
        /// </summary>
        private bool _changeLocation;

        /// <summary>
        /// 偏移点
        /// </summary>
        private Point _offsetLocation;

        /// <summary>
        /// 扩展布局引擎
        /// </summary>
        private LayoutEngineEx _layoutEngineEx;

        /// <summary>
        /// 禁止重绘次数
        /// </summary>
        private int _suspendRedraw = 0;
        #endregion


        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        protected FormBase()
        {
            // Init runs inside the base constructor call chain, so the virtual InitCore and any
            // CreateWndless* overrides run before a derived class's constructor body. Such
            // overrides must not depend on fields that the derived constructor sets.
            Init();
        }
        #endregion


        #region property
        /// <summary>
        /// 圆角样式
        /// </summary>
        [CSharpWinCategory]
        [DefaultValue(RoundStyle.All)]
        public RoundStyle RoundStyle
        {
            get
            {
                return _roundStyle;
            }
            set
            {
                // Only a real change rebuilds the region. CreateRegion uses the current size and
                // _deltaRect, so the new style applies at once.
                if (_roundStyle != value)
                {
                    _roundStyle = value;
                    CreateRegion();
                    this.Invalidate();
                }
            }
        }
        private RoundStyle _roundStyle = RoundStyle.All;

        /// <summary>
        /// 半径
        /// </summary>
        [CSharpWinCategory]
        [DefaultValue(6)]
        public int Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                if (_radius != value)
                {
                    // Values below 4 are raised to 4; for example, setting 2 stores 4. The check
                    // above compares the raw value, so setting 2 while the radius is already 4
                    // still rebuilds the region.
                    _radius = value < 4 ? 4 : value;
                    CreateRegion();
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Default corner radius used by CreateRegion; the setter keeps it at 4 or more.
        /// </summary>
        private int _radius = 6;

        /// <summary>
        /// 标题栏高度
        /// </summary>
        [DefaultValue(24)]
        protected internal int CaptionHeight
        {
            get
            {
                return _captionHeight;
            }
            set
            {
                if (_captionHeight != value)
                {
                    // A negative height is stored as 0. Every windowless control is then
                    // repositioned, because the icon's vertical centring and the title's height
                    // both come from the caption height. DisplayRectangle also reads this value.
                    _captionHeight = value < 0 ? 0 : value;
                    CreateWndlessControls(RealClientRect);
                    this.Invalidate();
                }
            }
        }
        private int _captionHeight = 24;

        /// <summary>
        /// 窗体标题字体
        /// </summary>
        [CSharpWinCategory]
        [DefaultValue(typeof(Font), "CaptionFont")]
        public Font CaptionFont
        {
            get
            {
                return _captionFont;
            }
            set
            {
                // Null falls back to the system caption font, so the title always has a font to
                // draw with. The setter does not check for a change, so every assignment updates
                // and invalidates the title.
                if (value == null)
                {
                    _captionFont = SystemFonts.CaptionFont;
                }
                else
                {
                    _captionFont = value;
                }
                // _wndlessTitle already exists after construction because InitCore created it, so
                // this line needs no null check once the constructor has finished.
                _wndlessTitle.Font = _captionFont;
                _wndlessTitle.Invalidate();
            }
        }
        private Font _captionFont = SystemFonts.CaptionFont;

        /// <summary>
        /// 是否允许窗体改变大小
        /// </summary>
        [CSharpWinCategory]
        [DefaultValue(true)]
        public bool CanResize
        {
            get
            {
                return _canResize;
            }
            set
            {
                // Read only by WmNcHitTest. Setting it to false removes the edge and corner resize
                // codes but leaves the min/max limits as they are.
                _canResize = value;
            }
        }
        private bool _canResize = true;

        /// <summary>
        /// 是否允许窗体自动改变透明度
        /// </summary>
        [CSharpWinCategory]
        [DefaultValue(true)]
        public bool CanChangeOpacity
        {
            get
            {
                return _canChangeOpacity;
            }
            set
            {
                // Read by SetVisibleCore, which otherwise copies ThemeManager.Opacity onto the
                // form each time it is shown.
                _canChangeOpacity = value;
            }
        }
        private bool _canChangeOpacity = true;

        /// <summary>
        /// 窗体标题文本
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The base text is set first. CreateWndlessTitle then copies base.Text into the
                // title again and recomputes its bounds.
                base.Text = value;
                _wndlessTitle.Text = value;
                CreateWndlessTitle(RealClientRect);
                _wndlessTitle.Invalidate();
            }
        }

        /// <summary>
        /// 图标
        /// </summary>
        public new Icon Icon
        {
            get
            {
                return base.Icon;
            }
            set
            {
                // The windowless icon takes the new icon but is not moved; only the resize path
                // and the ShowIcon setter reposition it.
                base.Icon = value;
                _wndlessIcon.Icon = value;
                _wndlessIcon.Invalidate();
            }
        }

        /// <summary>
        /// 是否显示图标
        /// </summary>
        public new bool ShowIcon
        {
            get
            {
                return base.ShowIcon;
            }
            set
            {
                // Changing icon visibility repositions everything, because the title starts after
                // the icon when it is shown and at the left padding when it is not.
                if (base.ShowIcon != value)
                {
                    base.ShowIcon = value;
                    CreateWndlessControls(RealClientRect);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 是否显示系统菜单按键
        /// </summary>
        public new bool ControlBox
        {
            get
            {
                return base.ControlBox;
            }
            set
            {
                if (base.ControlBox != value)
                {
                    // ControlBox controls whether every button is visible and how much width the
                    // title loses to the button group, so all controls are rebuilt.
                    base.ControlBox = value;
                    CreateWndlessControls(RealClientRect);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 是否显示最大化按键
        /// </summary>
        public new bool MaximizeBox
        {
            get
            {
                return base.MaximizeBox;
            }
            set
            {
                if (base.MaximizeBox != value)
                {
                    // MaximizeBox affects the close button's BoxOrder, the positions of the
                    // minimize and help buttons and the title width, so the whole set is
                    // recomputed.
                    base.MaximizeBox = value;
                    CreateWndlessControls(RealClientRect);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 是否显示最小化按键
        /// </summary>
        public new bool MinimizeBox
        {
            get
            {
                return base.MinimizeBox;
            }
            set
            {
                if (base.MinimizeBox != value)
                {
                    // MinimizeBox shifts the help button and sets whether the maximize button
                    // counts as first in the group.
                    base.MinimizeBox = value;
                    CreateWndlessControls(RealClientRect);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 是否显示帮助菜单按键
        /// </summary>
        public new bool HelpButton
        {
            get
            {
                return base.HelpButton;
            }
            set
            {
                if (base.HelpButton != value)
                {
                    // HelpButton only shows or hides the help button and narrows the title, but
                    // the whole set is rebuilt for simplicity of the call.
                    base.HelpButton = value;
                    CreateWndlessControls(RealClientRect);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 是否绘制窗体失效时的非客户区
        /// </summary>
        [CSharpWinCategory]
        [DefaultValue(false)]
        public bool DrawDeactived
        {
            get
            {
                return _drawDeactived;
            }
            set
            {
                // Read by PaintDeactivated, which overlays the caption band only while the form is
                // inactive and this flag is set.
                _drawDeactived = value;
            }
        }

        /// <summary>
        /// 是否允许显示系统菜单
        /// </summary>
        [CSharpWinCategory]
        [DefaultValue(true)]
        public bool ShowSystemMenu
        {
            get
            {
                return _showSystemMenu;
            }
            set
            {
                // When false, WmNcHitTest turns HTSYSMENU into HTCAPTION and TrackPopupSysMenu
                // shows nothing.
                _showSystemMenu = value;
            }
        }
        private bool _showSystemMenu = true;

        /// <summary>
        /// 是否允许在任意区域拖动窗体
        /// </summary>
        [CSharpWinCategory]
        [DefaultValue(false)]
        public bool CanDragAnyWhere
        {
            get
            {
                return _canDragAnyWhere;
            }
            set
            {
                // When true, WmNcHitTest returns HTCAPTION for form points that hit no border band
                // and no windowless control, so empty form surface drags the window.
                _canDragAnyWhere = value;
            }
        }

        /// <summary>
        /// 窗体最小客户区大小
        /// </summary>
        [Browsable(false)]
        [DefaultValue(typeof(Size), "0, 0")]
        public Size MinimumClientSize
        {
            get
            {
                return _minimumClientSize;
            }
            set
            {
                // The value is only stored. WmGetMinMaxInfo and CheckSize read it later through
                // MinimumSizeFromMiniminClientSize, so a smaller current size is not corrected
                // until then. (0, 0) means no client minimum.
                if (_minimumClientSize != value)
                {
                    _minimumClientSize = value;
                }
            }
        }

        /// <summary>
        /// 窗体最大客户区大小
        /// </summary>
        [Browsable(false)]
        [DefaultValue(typeof(Size), "0, 0")]
        public Size MaximumClientSize
        {
            get
            {
                return _maximumClientSize;
            }
            set
            {
                // The value is only stored and read in WmGetMinMaxInfo. (0, 0) means no client
                // maximum, in which case maximizing fills the working area.
                if (_maximumClientSize != value)
                {
                    _maximumClientSize = value;
                }
            }
        }

        /// <summary>
        /// 窗体显示区域
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                // Starts from the visible part of the window, which when maximized excludes the
                // off-screen strip, and then removes the border band, the caption and the form's
                // Padding.
                Rectangle r = RealClientRect;

                r.X += _borderPadding.Left + this.Padding.Left;
                r.Y += _borderPadding.Top + _captionHeight + this.Padding.Top;
                r.Width -= _borderPadding.Horizontal + this.Padding.Horizontal;
                // Example: a 400x300 form, not maximized, with BorderPadding 4, CaptionHeight 24
                // and Padding 0 gives X 4, Y 28, width 392 and height 300 - 8 - 24 = 268.
                r.Height -= _borderPadding.Vertical + _captionHeight + this.Padding.Vertical;

                return r;
            }
        }

        /// <summary>
        /// 最小窗体大小
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                base.MinimumSize = value;
                // Only in design mode is the client minimum recomputed from the window minimum,
                // keeping the two properties in step in the designer. With defaults, a MinimumSize
                // of 200x150 gives a client minimum of 192x118.
                if (this.DesignMode)
                {
                    _minimumClientSize = GetMinimumClientSize();
                }
            }
        }

        /// <summary>
        /// 最大窗体大小
        /// </summary>
        public override Size MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }
            set
            {
                base.MaximumSize = value;
                // Mirrors the MinimumSize setter: in design mode the client maximum is derived
                // from the new window maximum through ClientSizeFromSize.
                if (this.DesignMode)
                {
                    _maximumClientSize = GetMaximumClientSize();
                }
            }
        }

        /// <summary>
        /// WndlessManager
        /// </summary>
        protected FormWndlessControlManager WndlessControlManager
        {
            get
            {
                return _wndlessControlManager;
            }
        }

        /// <summary>
        /// 是否激活窗体
        /// </summary>
        protected bool BActivated
        {
            get
            {
                return _bActivated;
            }
        }

        /// <summary>
        /// 主题限制窗体
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected Size ThemeMinimumSize
        {
            get
            {
                return _themeMinimumSize;
            }
            set
            {
                if (_themeMinimumSize != value)
                {
                    _themeMinimumSize = value;
                }
            }
        }

        /// <summary>
        /// 边框上距，用于绘制非客户区
        /// </summary>
        protected internal Padding BorderPadding
        {
            get
            {
                return _borderPadding;
            }
            set
            {
                // The setter does not reposition anything. A new band width is picked up by hit
                // testing at once, but the windowless controls and region only follow on the next
                // resize or rebuild.
                _borderPadding = value;
            }
        }
        /// <summary>
        /// Four pixels on each side serve as the invisible resize band and as the inset for the
        /// caption controls.
        /// </summary>
        private Padding _borderPadding = new Padding(4);

        /// <summary>
        /// 失效区域
        /// </summary>
        protected Rectangle DeltaRect
        {
            get
            {
                return _deltaRect;
            }
        }

        /// <summary>
        /// 真实客户区
        /// </summary>
        protected Rectangle RealClientRect
        {
            get
            {
                // When maximized, _deltaRect.Location is the hidden left and top overhang and its
                // Size is the total hidden width and height, so this is the on-screen part of the
                // window. Otherwise it is the whole window at (0, 0), since _deltaRect is empty.
                if (WindowState == FormWindowState.Maximized)
                {
                    return new Rectangle(_deltaRect.X, _deltaRect.Y, Width - _deltaRect.Width, Height - _deltaRect.Height);
                }
                else
                {
                    return new Rectangle(Point.Empty, Size);
                }
            }
        }

        /// <summary>
        /// 最小化按键大小
        /// </summary>
        [DefaultValue(typeof(Size), "30, 22")]
        protected Size MinimizeBoxSize
        {
            get
            {
                return _minimizeBoxSize;
            }
            set
            {
                if (_minimizeBoxSize != value)
                {
                    _minimizeBoxSize = value;
                }
            }
        }
        private Size _minimizeBoxSize = new Size(30, 22);

        /// <summary>
        /// 最大化按键大小
        /// </summary>
        [DefaultValue(typeof(Size), "30, 22")]
        protected Size MaximizeBoxSize
        {
            get
            {
                return _maximizeBoxSize;
            }
            set
            {
                if (_maximizeBoxSize != value)
                {
                    _maximizeBoxSize = value;
                }
            }
        }
        private Size _maximizeBoxSize = new Size(30, 22);

        /// <summary>
        /// 关闭按键大小
        /// </summary>
        [DefaultValue(typeof(Size), "45, 22")]
        protected Size CloseBoxSize
        {
            get
            {
                return _closeBoxSize;
            }
            set
            {
                if (_closeBoxSize != value)
                {
                    _closeBoxSize = value;
                }
            }
        }
        /// <summary>
        /// The close button is wider than the other three buttons, which default to 30 pixels.
        /// </summary>
        private Size _closeBoxSize = new Size(45, 22);

        /// <summary>
        /// 帮助按键大小
        /// </summary>
        [DefaultValue(typeof(Size), "30, 22")]
        protected Size HelpBoxSize
        {
            get
            {
                return _helpBoxSize;
            }
            set
            {
                if (_helpBoxSize != value)
                {
                    _helpBoxSize = value;
                }
            }
        }
        private Size _helpBoxSize = new Size(30, 22);

        /// <summary>
        /// 按键组偏移
        /// </summary>
        protected Point ControlBoxOffset
        {
            get
            {
                return _controlBoxOffset;
            }
            set
            {
                if (_controlBoxOffset != value)
                {
                    _controlBoxOffset = value;
                }
            }
        }
        /// <summary>
        /// The button group is shifted 8 pixels left and 4 pixels up from the inner top-right
        /// corner. With the default top padding of 4, the buttons therefore start at y = 0.
        /// </summary>
        private Point _controlBoxOffset = new Point(-8, -4);

        /// <summary>
        /// 图标偏移位置
        /// </summary>
        protected Point IconOffset
        {
            get
            {
                return _iconOffset;
            }
            set
            {
                _iconOffset = value;
            }
        }
        private Point _iconOffset = Point.Empty;

        /// <summary>
        /// 标题偏移位置
        /// </summary>
        protected Point TitleOffset
        {
            get
            {
                return _titleOffset;
            }
            set
            {
                _titleOffset = value;
            }
        }
        private Point _titleOffset = Point.Empty;


        /// <summary>
        /// 图标
        /// </summary>
        protected FormWndlessIcon WndlessIcon
        {
            get
            {
                return _wndlessIcon;
            }
        }


        /// <summary>
        /// 标题
        /// </summary>
        protected FormWndlessTitle WndlessTitle
        {
            get
            {
                return _wndlessTitle;
            }
        }
        #endregion


        #region protected function
        /// <summary>
        /// 布局
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // Only direct children that are undocked, not AutoSize and anchored exactly Top|Left
            // are moved. Any other anchor or docked control already follows DisplayRectangle.
            if (WindowState == FormWindowState.Maximized)
            {
                // When the maximized window has an off-screen offset, top-left anchored controls
                // are moved by it once, on the first layout pass, and moved back once it is no
                // longer maximized.
                if (!_changeLocation && (_deltaRect.X != 0 || _deltaRect.Y != 0))
                {
                    // The offset is stored because CalcDeltaRect resets _deltaRect to empty on
                    // restore. The else branch must undo exactly the amount that was added.
                    _changeLocation = true;
                    _offsetLocation = _deltaRect.Location;

                    // Layout is suspended while the children move, and ResumeLayout(false) does
                    // not run the pending layout, so the moves do not re-enter this method with a
                    // half-updated set.
                    this.SuspendLayout();

                    foreach (Control c in this.Controls)
                    {
                        if (c.Dock != DockStyle.None || c.AutoSize)
                        {
                            continue;
                        }
                        else if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Left))
                        {
                            Point p = c.Location;
                            p.Offset(_offsetLocation);
                            c.Location = p;
                        }
                    }

                    this.ResumeLayout(false);
                }
            }
            else
            {
                // This runs on the first layout after leaving the maximized state, and only if a
                // shift was applied, so controls are moved back once.
                if (_changeLocation)
                {
                    _changeLocation = false;

                    this.SuspendLayout();

                    foreach (Control c in this.Controls)
                    {
                        if (c.Dock != DockStyle.None || c.AutoSize)
                        {
                            continue;
                        }
                        else if (c.Anchor == (AnchorStyles.Top | AnchorStyles.Left))
                        {
                            Point p = c.Location;
                            p.Offset(-_offsetLocation.X, -_offsetLocation.Y);
                            c.Location = p;
                        }
                    }

                    this.ResumeLayout(false);
                }
            }
        }

        /// <summary>
        /// 响应样式改变事件
        /// </summary>
        /// <param name="e">事件</param>
        protected override void OnStyleChanged(EventArgs e)
        {
            // When SetClientSizeCore took its reflection path, the client size is reapplied after
            // a style change so the window stays at the requested size. The assignment sets
            // _clientSizeSet to true again, which is why it is cleared after the assignment and
            // not before.
            if (_clientSizeSet)
            {
                ClientSize = ClientSize;
                _clientSizeSet = false;
            }
            base.OnStyleChanged(e);
        }

        /// <summary>
        /// 设置客户区大小
        /// </summary>
        /// <param name="x">客户区宽度</param>
        /// <param name="y">客户区高度</param>
        protected override void SetClientSizeCore(int x, int y)
        {
            // The window has no system frame here, so a requested client size is applied as the
            // window Size directly, and Control's private client width and height fields are
            // written to match.
            _clientSizeSet = false;

            Type typeControl = typeof(System.Windows.Forms.Control);
            Type typeForm = typeof(System.Windows.Forms.Form);
            FieldInfo fiControlWidth = typeControl.GetField("clientWidth", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo fiControlHeight = typeControl.GetField("clientHeight", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo fiFormStateSetClientSize = typeForm.GetField("FormStateSetClientSize", BindingFlags.Static | BindingFlags.NonPublic);
            FieldInfo fiFormState = typeForm.GetField("formState", BindingFlags.Instance | BindingFlags.NonPublic);
            // All four private framework members must be found by name. If any is missing, the
            // ordinary base implementation is used.
            if (fiControlWidth != null && fiControlHeight != null && fiFormState != null && fiFormStateSetClientSize != null)
            {
                _clientSizeSet = true;
                Size = new Size(x, y);
                fiControlWidth.SetValue(this, x);
                fiControlHeight.SetValue(this, y);

                BitVector32.Section formState = (BitVector32.Section)fiFormStateSetClientSize.GetValue(this);
                BitVector32 state = (BitVector32)fiFormState.GetValue(this);
                // The framework's FormStateSetClientSize bit is set only while OnClientSizeChanged
                // runs, and is then cleared and written back.
                state[formState] = 1;
                fiFormState.SetValue(this, state);
                this.OnClientSizeChanged(EventArgs.Empty);
                state[formState] = 0;
                fiFormState.SetValue(this, state);
            }
            else
            {
                base.SetClientSizeCore(x, y);
            }
        }

        /// <summary>
        /// 因客户区大小改变设置窗体大小
        /// </summary>
        /// <param name="clientSize">客户区大小</param>
        /// <returns>窗体大小</returns>
        protected override Size SizeFromClientSize(Size clientSize)
        {
            // Window size equals client size because the form keeps no system non-client area.
            // Base code that converts between the two, such as GetScaledBounds below, therefore
            // sees a zero-size frame.
            return clientSize;
        }

        /// <summary>
        /// 获取改变原始窗体大小的比例
        /// </summary>
        /// <param name="bounds">原始窗体大小</param>
        /// <param name="factor">比例</param>
        /// <param name="specified">要改变大小的部分</param>
        /// <returns>新的窗体大小</returns>
        protected override Rectangle GetScaledBounds(Rectangle bounds, SizeF factor, BoundsSpecified specified)
        {
            Rectangle result = base.GetScaledBounds(bounds, factor, specified);
            // With the override above, empty is (0, 0), so the scaled width is round(width ×
            // factor). For example, 400 at 1.25 gives 500, unless a subclass changes
            // SizeFromClientSize.
            Size empty = SizeFromClientSize(Size.Empty);

            if (
                !this.GetStyle(ControlStyles.FixedWidth) &&
                ((specified & BoundsSpecified.Width) != BoundsSpecified.None)
               )
            {
                int cWidth = bounds.Width - empty.Width;
                result.Width = ((int)Math.Round(cWidth * factor.Width)) + empty.Width;
            }
            if (
                !this.GetStyle(ControlStyles.FixedHeight) &&
                ((specified & BoundsSpecified.Height) != BoundsSpecified.None)
               )
            {
                int cHeight = bounds.Height - empty.Height;
                result.Height = ((int)Math.Round(cHeight * factor.Height)) + empty.Height;
            }

            return result;
        }

        /// <summary>
        /// 按比例改变窗体大小
        /// </summary>
        /// <param name="factor">比例</param>
        /// <param name="specified">要改变的部分</param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The limits are read before base.ScaleControl changes the bounds. They are then
            // scaled with the same frame-excluding rule as GetScaledBounds.
            Size minimumSize = MinimumSize;
            Size maximumSize = MaximumSize;
            Size empty = SizeFromClientSize(Size.Empty);

            base.ScaleControl(factor, specified);

            // Size.Empty means no limit and is kept as is. A minimum of 200x150 at factor 1.5
            // becomes 300x225.
            if (minimumSize != Size.Empty)
            {
                minimumSize -= empty;
                minimumSize = new Size((int)Math.Round(minimumSize.Width * factor.Width), (int)Math.Round(minimumSize.Height * factor.Height)) + empty;
            }
            if (maximumSize != Size.Empty)
            {
                maximumSize -= empty;
                maximumSize = new Size((int)Math.Round(maximumSize.Width * factor.Width), (int)Math.Round(maximumSize.Height * factor.Height)) + empty;
            }

            MinimumSize = minimumSize;
            MaximumSize = maximumSize;
        }

        /// <summary>
        /// 设置窗体大小
        /// </summary>
        /// <param name="x">区域起始位置 X 轴坐标。</param>
        /// <param name="y">区域起始位置 Y 轴坐标。</param>
        /// <param name="width">区域宽度（以像素为单位）。</param>
        /// <param name="height">区域高度（以像素为单位）。</param>
        /// <param name="specified">用来指定应用边界的哪部分（位置、大小、宽度、高度或它们任意的组合）的按位组合值。</param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Only while the base is handling WM_WINDOWPOSCHANGED, tracked by the counter in
            // WmWindowPosChanged, is the framework's WindowBoundsWidthIsClientSize flag checked.
            // If it is set, the restored-bounds size replaces the width and height that were
            // passed in.
            if (_inWmWindowPosChanged != 0)
            {
                try
                {
                    Type type = typeof(System.Windows.Forms.Form);
                    FieldInfo frmStateWidth = type.GetField("FormStateExWindowBoundsWidthIsClientSize", BindingFlags.Static | BindingFlags.NonPublic);
                    FieldInfo frmState = type.GetField("formStateEx", BindingFlags.Instance | BindingFlags.NonPublic);
                    FieldInfo restoredWindowBounds = type.GetField("restoredWindowBounds", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (frmStateWidth != null && frmState != null && restoredWindowBounds != null)
                    {
                        Rectangle resBound = (Rectangle)restoredWindowBounds.GetValue(this);
                        BitVector32.Section formState = (BitVector32.Section)frmStateWidth.GetValue(this);
                        if (((BitVector32)frmState.GetValue(this))[formState] == 1)
                        {
                            width = resBound.Width;
                            height = resBound.Height;
                        }
                    }
                }
                catch
                {
                }
            }


            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// 控件创建后
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // The rounded region is rebuilt once the control exists, using the size the form has
            // at that point.
            CreateRegion();
        }

        /// <summary>
        /// 控件大小改变
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnResize(EventArgs e)
        {
            // ResizeCore runs before base.OnResize, so Resize handlers and the ResizeRedraw
            // repaint already see the new _deltaRect, control positions and region.
            ResizeCore();
            base.OnResize(e);
        }

        /// <summary>
        /// 设置可视属性
        /// </summary>
        /// <param name="value">可视属性</param>
        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(value);

            // Only showing the form, and not hiding it, syncs opacity with the theme. Opacity is
            // assigned only when it differs from the theme value.
            if (_canChangeOpacity && value)
            {
                if (Opacity != ThemeManager.Opacity)
                {
                    Opacity = ThemeManager.Opacity;
                }
            }
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The windowless controls get the event before the base raises MouseMove, so their
            // hover state is updated before form subscribers run. The other mouse overrides follow
            // the same order.
            _wndlessControlManager.MouseMove(e);

            base.OnMouseMove(e);
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _wndlessControlManager.MouseDown(e);

            base.OnMouseDown(e);
        }

        /// <summary>
        /// 鼠标放开事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            _wndlessControlManager.MouseUp(e);

            base.OnMouseUp(e);
        }

        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            _wndlessControlManager.MouseLeave(e);

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// 预处理消息
        /// </summary>
        /// <param name="m">消息</param>
        protected override void WndProc(ref Message m)
        {
            // An exception from message handling is reported through
            // Application.OnThreadException, as Windows Forms does for a window procedure, and the
            // message keeps whatever Result it had.
            try
            {
                // Only the default case always reaches base.WndProc. Of the handled messages,
                // WmWindowPosChanged, WmNcRButtonUp and WmNcMouseMove call the base themselves;
                // the others do not.
                switch (m.Msg)
                {
                    case WindowMessage.WM_GETMINMAXINFO:
                        WmGetMinMaxInfo(ref m);
                        break;
                    case WindowMessage.WM_NCHITTEST:
                        WmNcHitTest(ref m);
                        break;
                    // WM_NCPAINT is dropped so the system never paints a standard non-client frame
                    // over the custom one. On Mono it goes to the base: its X11 driver queues the
                    // next WM_PAINT only once the base has ended the pending non-client paint,
                    // which for this form draws nothing.
                    case WM_NCPAINT:
                        if (Type.GetType("Mono.Runtime") != null)
                        {
                            base.WndProc(ref m);
                        }
                        break;
                    case WindowMessage.WM_NCCALCSIZE:
                        WmNcCalcSize(ref m);
                        break;
                    case WindowMessage.WM_NCACTIVATE:
                        WmNcActive(ref m);
                        break;
                    case WM_NCUAHDRAWCAPTION:
                    case WM_NCUAHDRAWFRAME:
                        // Both are answered with TRUE and are not passed on, so no system caption
                        // or frame drawing follows from them.
                        m.Result = Result.TRUE;
                        break;
                    case WindowMessage.WM_NCRBUTTONUP:
                        WmNcRButtonUp(ref m);
                        break;
                    case WindowMessage.WM_WINDOWPOSCHANGED:
                        WmWindowPosChanged(ref m);
                        break;
                    case WindowMessage.WM_NCMOUSEMOVE:
                        WmNcMouseMove(ref m);
                        break;
                    default:
                        base.WndProc(ref m);
                        break;
                }
            }
            catch (Exception ex)
            {
                Application.OnThreadException(ex);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing">是否用户代码释放资源</param>
        protected override void Dispose(bool disposing)
        {
            // The manager is disposed after base.Dispose, so it still exists for any messages that
            // the base's teardown routes to the mouse overrides. Afterwards both references are
            // null.
            base.Dispose(disposing);

            if (disposing)
            {
                if (_wndlessControlManager != null)
                {
                    _wndlessControlManager.Dispose();
                    _wndlessControlManager = null;
                }
                if (_layoutEngineEx != null)
                {
                    _layoutEngineEx = null;
                }
            }
        }

        /// <summary>
        /// WM_NCHITTEST消息
        /// </summary>
        /// <param name="m">消息</param>
        protected virtual void WmNcHitTest(ref Message m)
        {
            // The low word of LParam is X and the high word is Y, in screen coordinates; it is
            // converted to client coordinates for the tests. Only the low 32 bits are read, as a
            // 64-bit LParam may carry a negative Y without sign extension.
            Point p = new Point(unchecked((int)m.LParam.ToInt64()));
            // The point is converted from screen to client coordinates. Since client and window
            // coincide here, p is relative to the window's top-left corner.
            p = this.PointToClient(p);

            if (_canResize)
            {
                // Corners are tested before edges, so a point inside both the top and left bands
                // reports HTTOPLEFT. With padding 4 and width 400, x 398 and y 2 give HTTOPRIGHT.
                if (p.X < _borderPadding.Left && p.Y < _borderPadding.Top)
                {
                    m.Result = (IntPtr)HitTestValues.HTTOPLEFT;
                    return;
                }
                // The right and bottom tests are strict, so the bands there are one pixel narrower
                // than on the left and top. For example, a 400-wide form with padding 4 treats
                // only x 397 to 399 as the right edge.
                if (p.X > Width - _borderPadding.Right && p.Y < _borderPadding.Top)
                {
                    m.Result = (IntPtr)HitTestValues.HTTOPRIGHT;
                    return;
                }
                if (p.X < _borderPadding.Left && p.Y > Height - _borderPadding.Bottom)
                {
                    m.Result = (IntPtr)HitTestValues.HTBOTTOMLEFT;
                    return;
                }
                if (p.X > Width - _borderPadding.Right && p.Y > Height - _borderPadding.Bottom)
                {
                    m.Result = (IntPtr)HitTestValues.HTBOTTOMRIGHT;
                    return;
                }
                if (p.Y < _borderPadding.Top)
                {
                    m.Result = (IntPtr)HitTestValues.HTTOP;
                    return;
                }
                if (p.Y > Height - _borderPadding.Bottom)
                {
                    m.Result = (IntPtr)HitTestValues.HTBOTTOM;
                    return;
                }
                if (p.X < _borderPadding.Left)
                {
                    m.Result = (IntPtr)HitTestValues.HTLEFT;
                    return;
                }
                if (p.X > Width - _borderPadding.Right)
                {
                    m.Result = (IntPtr)HitTestValues.HTRIGHT;
                    return;
                }
            }

            int result;
            // When a windowless control is hit, its HitTestCode is returned. The title uses
            // HTCAPTION so it drags the window, and the buttons use HTCLIENT so their clicks reach
            // OnMouseDown and OnMouseUp and from there the manager.
            if (WndlessControlManager.HistTest(p, out result))
            {
                // A control reporting the system-menu code is downgraded to a plain caption when
                // the menu is disabled.
                if (!_showSystemMenu && result == HitTestValues.HTSYSMENU)
                {
                    result = HitTestValues.HTCAPTION;
                }
                m.Result = (IntPtr)result;
            }
            else
            {
                // Points on no windowless control are ordinary client area, or caption when
                // CanDragAnyWhere is set.
                result = _canDragAnyWhere ? HitTestValues.HTCAPTION : HitTestValues.HTCLIENT;
                m.Result = (IntPtr)result;
            }
        }

        /// <summary>
        /// WM_NCCALCSIZE消息
        /// </summary>
        /// <param name="m">消息</param>
        protected virtual void WmNcCalcSize(ref Message m)
        {
            // The message is not passed to the base and its rectangle is left unchanged, so the
            // whole window stays client area. A partly transparent form is also repainted whenever
            // this message arrives.
            if (Opacity != 1)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// WM_WINDOWPOSCHANGED消息
        /// </summary>
        /// <param name="m">消息</param>
        protected virtual void WmWindowPosChanged(ref Message m)
        {
            // A counter rather than a flag is used so that nested WM_WINDOWPOSCHANGED messages
            // during the base call keep SetBoundsCore's check true until the outermost one
            // returns.
            _inWmWindowPosChanged++;
            base.WndProc(ref m);
            _inWmWindowPosChanged--;
        }

        /// <summary>
        /// WM_GETMINMAXINFO消息
        /// </summary>
        /// <param name="m">消息</param>
        protected virtual void WmGetMinMaxInfo(ref Message m)
        {
            // The system's MINMAXINFO is read from LParam, changed and written back. The base is
            // not called, so Form's own MinimumSize and MaximumSize are not applied here; only the
            // client-size fields, the theme minimum and the defaults are.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(m.LParam, typeof(MINMAXINFO));

            Size maxSize = MaximumSizeFromMaximinClientSize();
            if (maxSize != Size.Empty)
            {
                // With a client maximum set, only drag-resizing is capped, and the maximized
                // position and size stay at the system's values.
                mmi.maxTrackSize = maxSize;
            }
            else
            {
                Rectangle workingArea = Screen.GetWorkingArea(this);

                // Without a client maximum, maximizing places the window so the invisible border
                // band falls just outside the working area. A working area of (0, 0, 1920, 1040)
                // with padding 4 gives position (-4, -4) and size 1928x1048, which also caps
                // drag-resizing.
                mmi.maxPosition = new Point(workingArea.X - _borderPadding.Left, workingArea.Y - _borderPadding.Top);
                mmi.maxSize = new Size(workingArea.Width + _borderPadding.Horizontal, workingArea.Height + _borderPadding.Vertical);
                mmi.maxTrackSize = mmi.maxSize;
            }

            // When no client minimum is set, MinimumSizeFromMiniminClientSize already starts from
            // GetDefaultMinTrackSize and applies the theme minimum. The else branch only adds the
            // case where that result is empty.
            Size minSize = MinimumSizeFromMiniminClientSize();
            if (minSize != Size.Empty)
            {
                mmi.minTrackSize = minSize;
            }
            else
            {
                mmi.minTrackSize = GetDefaultMinTrackSize();
            }

            Marshal.StructureToPtr(mmi, m.LParam, false);
        }

        /// <summary>
        /// WM_NCACTIVATE消息
        /// </summary>
        /// <param name="m">消息</param>
        protected virtual void WmNcActive(ref Message m)
        {
            // A WParam of 1 means the window is becoming active. Any other value is treated as
            // inactive.
            if (m.WParam.ToInt32() == 1)
            {
                _bActivated = true;
            }
            else
            {
                _bActivated = false;
            }

            // Answering TRUE without the base keeps the system from drawing its own active or
            // inactive caption. Invalidate repaints the form so painting code can reflect
            // _bActivated.
            m.Result = Result.TRUE;
            this.Invalidate();
        }

        /// <summary>
        /// WM_NCRBUTTONUP消息
        /// </summary>
        /// <param name="m">消息</param>
        protected virtual void WmNcRButtonUp(ref Message m)
        {
            // TrackPopupMenu with TPM_RETURNCMD returns only after the menu closes. A chosen
            // command is posted, so it runs after this message and its base handling finish.
            TrackPopupSysMenu(ref m);
            base.WndProc(ref m);
        }

        /// <summary>
        /// WM_NCMOUSEMOVE消息
        /// </summary>
        /// <param name="m">消息</param>
        protected virtual void WmNcMouseMove(ref Message m)
        {
            // Moving over a non-client hit area, such as a resize band or the title, counts as
            // leaving the windowless controls, so any hover or pressed look is cleared.
            _wndlessControlManager.MouseLeave(EventArgs.Empty);
            base.WndProc(ref m);
        }

        /// <summary>
        /// 初始化核心
        /// </summary>
        protected virtual void InitCore()
        {
            // Runs from the constructor through Init, with the manager already created, and builds
            // every windowless control for the initial size.
            CreateWndlessControls(RealClientRect);
        }

        /// <summary>
        /// 布局
        /// </summary>
        protected virtual void LayoutControl()
        {
            if (!IsDisposed)
            {
                // LayoutEngineEx is run first, and then a layout pass is raised with
                // "DisplayRectangle" as the affected property so docked and anchored children
                // follow the custom display area.
                _layoutEngineEx.Layout();
                this.PerformLayout(this, "DisplayRectangle");
            }
        }

        /// <summary>
        /// 绘制窗体区域
        /// </summary>
        protected virtual void CreateRegion()
        {
            // This is the same rectangle as RealClientRect. When maximized the region leaves out
            // the hidden overhang, so the rounded corners fall on the visible edge rather than
            // off-screen.
            Rectangle r = new Rectangle(_deltaRect.X, _deltaRect.Y, Width - _deltaRect.Width, Height - _deltaRect.Height);
            RegionHelper.CreateRegion(this, r, _radius, _roundStyle);
        }

        /// <summary>
        /// 大小改变时
        /// </summary>
        protected virtual void ResizeCore()
        {
            // The overhang must be updated first, because both RealClientRect and CreateRegion
            // read _deltaRect.
            CalcDeltaRect();
            CreateWndlessControls(RealClientRect);
            CreateRegion();
        }

        /// <summary>
        /// 获取客户区大小
        /// </summary>
        /// <param name="size">窗体大小</param>
        /// <returns>客户区大小</returns>
        protected virtual Size ClientSizeFromSize(Size size)
        {
            // An empty size stays empty, which carries the "no limit" meaning through. Otherwise
            // the border band and caption are removed; for example, 200x150 becomes 192x118 with
            // the defaults.
            if(!size.IsEmpty)
            {
                size.Width -= _borderPadding.Horizontal;
                size.Height -= _borderPadding.Vertical + _captionHeight;
            }

            return size;
        }

        /// <summary>
        /// 创建Wndless按键
        /// </summary>
        /// <param name="clipRect">剪裁区域</param>
        protected virtual void CreateWndlessControls(Rectangle clipRect)
        {
            // The icon is placed first and the title last, because CreateWndlessTitle positions
            // itself from _wndlessIcon.Bounds.Right.
            CreateWndlessIcon(clipRect);
            CreateWndlessCloseBox(clipRect);
            CreateWndlessMaximizeBox(clipRect);
            CreateWndlessMinimazeBox(clipRect);
            CreateWndlessHelpBox(clipRect);
            CreateWndlessTitle(clipRect);
        }

        /// <summary>
        /// 创建Wndless图标
        /// </summary>
        /// <param name="clipRect">剪裁区域</param>
        protected virtual void CreateWndlessIcon(Rectangle clipRect)
        {
            // Each windowless control is created and added to the manager only once. Later calls
            // only recompute its bounds, visibility and content.
            if (_wndlessIcon == null)
            {
                _wndlessIcon = new FormWndlessIcon();
                _wndlessIcon.Name = "WndlessIcon";
                _wndlessControlManager.Controls.Add(_wndlessIcon);
            }

            int length = SystemInformation.SmallIconSize.Width;
            // The icon is the system small-icon size unless the caption band below the top padding
            // is shorter. With caption 24 and padding 4 there are 20 pixels, so a 16-pixel icon
            // keeps its size.
            if (CaptionHeight - _borderPadding.Top < length)
            {
                length = CaptionHeight - _borderPadding.Top;
            }
            // The icon is centred in the caption height with integer division and then pushed down
            // by the top padding. A 16-pixel icon with caption 24 lands at y = 4 + (24 - 16) / 2 =
            // 8, x = 4.
            _wndlessIcon.Location = new Point(clipRect.X + _borderPadding.Left + _iconOffset.X, clipRect.Y + ((CaptionHeight - length) / 2) + _borderPadding.Top + _iconOffset.Y);
            _wndlessIcon.Size = new Size(length, length);
            _wndlessIcon.Visible = base.ShowIcon;
            _wndlessIcon.Icon = base.Icon;
        }

        /// <summary>
        /// 创建Wndless关闭按键
        /// </summary>
        /// <param name="clipRect">剪裁区域</param>
        protected virtual void CreateWndlessCloseBox(Rectangle clipRect)
        {
            if (_wndlessCloseBox == null)
            {
                _wndlessCloseBox = new FormWndlessControlBoxButton();
                _wndlessCloseBox.Name = "CloseButton";
                _wndlessCloseBox.BoxStyle = ControlBoxStyle.Close;
                _wndlessCloseBox.ToolTipText = "关闭";
                // HTCLIENT keeps the button inside the client area for hit testing, so mouse
                // messages reach the form's overrides and the manager can raise Click.
                _wndlessCloseBox.HitTestCode = HitTestValues.HTCLIENT;

                _wndlessCloseBox.Click += delegate(object sender, System.EventArgs e)
                    {
                        // The handle check avoids reading Handle on a form whose window is gone.
                        // Reading it would otherwise try to create one just to post the close.
                        if (!IsDisposed && IsHandleCreated)
                        {
                            // Closing is posted as SC_CLOSE, so it reaches the base through
                            // WM_SYSCOMMAND like the system's own close command.
                            PostSysCommand(SystemCommand.SC_CLOSE);
                        }
                    };

                _wndlessControlManager.Controls.Add(_wndlessCloseBox);
            }

            // With neither maximize nor minimize shown, the close button is the whole group and
            // gets ControlBoxOrder.All, which GetRoundStyle rounds on both bottom corners.
            bool closeBoxAlone = !base.MaximizeBox && !base.MinimizeBox;
            _wndlessCloseBox.BoxOrder = closeBoxAlone ? ControlBoxOrder.All : ControlBoxOrder.Last;
            // The right edge is inset by the padding and the group offset. A 400-wide form puts
            // the 45-pixel close button at x = 400 - 4 - 45 - 8 = 343, y = 0.
            _wndlessCloseBox.Location = new Point(clipRect.Right - _borderPadding.Right - CloseBoxSize.Width + _controlBoxOffset.X, clipRect.Y + _borderPadding.Top + _controlBoxOffset.Y);
            _wndlessCloseBox.Size = CloseBoxSize;
            _wndlessCloseBox.Visible = base.ControlBox;
        }

        /// <summary>
        /// 创建Wndless最大化按键
        /// </summary>
        /// <param name="clipRect">剪裁区域</param>
        protected virtual void CreateWndlessMaximizeBox(Rectangle clipRect)
        {
            if (_wndlessMaximizeBox == null)
            {
                _wndlessMaximizeBox = new FormWndlessControlBoxButton();
                _wndlessMaximizeBox.Name = "MaximizeButton";
                _wndlessMaximizeBox.HitTestCode = HitTestValues.HTCLIENT;
                _wndlessMaximizeBox.Click += delegate(object sender, System.EventArgs e)
                    {
                        if (!IsDisposed && IsHandleCreated)
                        {
                            // Clicking while the form is minimized does nothing. Only the normal
                            // and maximized states toggle.
                            if (this.WindowState == FormWindowState.Normal)
                            {
                                PostSysCommand(SystemCommand.SC_MAXIMIZE);
                            }
                            else if (this.WindowState == FormWindowState.Maximized)
                            {
                                PostSysCommand(SystemCommand.SC_RESTORE);
                            }
                        }
                    };

                _wndlessControlManager.Controls.Add(_wndlessMaximizeBox);
            }

            // Without a minimize button, the maximize button is the left end of the group and is
            // rounded as First.
            bool maximizeBoxFirst = !base.MinimizeBox;
            _wndlessMaximizeBox.BoxOrder = maximizeBoxFirst ? ControlBoxOrder.First : ControlBoxOrder.Middle;
            // The maximize button sits directly left of the close button, at x = 343 - 30 = 313
            // for a 400-wide form.
            _wndlessMaximizeBox.Location = new Point(clipRect.Right - _borderPadding.Right - CloseBoxSize.Width - MaximizeBoxSize.Width + _controlBoxOffset.X, clipRect.Y + _borderPadding.Top + _controlBoxOffset.Y);
            _wndlessMaximizeBox.Size = MaximizeBoxSize;
            _wndlessMaximizeBox.Visible = base.ControlBox && base.MaximizeBox;
            // Glyph and tooltip are refreshed on every call, and ResizeCore calls this after
            // maximize or restore, so the button switches between maximize and restore.
            _wndlessMaximizeBox.BoxStyle = this.WindowState == FormWindowState.Maximized ? ControlBoxStyle.Restore : ControlBoxStyle.Maximize;
            _wndlessMaximizeBox.ToolTipText = this.WindowState == FormWindowState.Maximized ? "向下还原" : "最大化";
        }

        /// <summary>
        /// 创建Wndless最小化按键
        /// </summary>
        /// <param name="clipRect">剪裁区域</param>
        protected virtual void CreateWndlessMinimazeBox(Rectangle clipRect)
        {
            if (_wndlessMinimizeBox == null)
            {
                _wndlessMinimizeBox = new FormWndlessControlBoxButton();
                _wndlessMinimizeBox.Name = "MinimizeButton";
                _wndlessMinimizeBox.BoxStyle = ControlBoxStyle.Minimize;
                _wndlessMinimizeBox.ToolTipText = "最小化";
                _wndlessMinimizeBox.HitTestCode = HitTestValues.HTCLIENT;
                _wndlessMinimizeBox.Click += delegate(object sender, System.EventArgs e)
                    {
                        if (!IsDisposed && IsHandleCreated)
                        {
                            PostSysCommand(SystemCommand.SC_MINIMIZE);
                        }
                    };

                _wndlessControlManager.Controls.Add(_wndlessMinimizeBox);
            }

            // The minimize button sits left of the close button, and moves a further maximize
            // width left when that button is enabled. For a 400-wide form this gives 313, or 283
            // with maximize.
            int left = (clipRect.Right - _borderPadding.Right - CloseBoxSize.Width - MinimizeBoxSize.Width + _controlBoxOffset.X);
            int top = clipRect.Y + _borderPadding.Top + _controlBoxOffset.Y;

            if (base.MaximizeBox)
            {
                left -= MaximizeBoxSize.Width;
            }

            _wndlessMinimizeBox.Location = new Point(left, top);
            _wndlessMinimizeBox.BoxOrder = ControlBoxOrder.First;
            _wndlessMinimizeBox.Size = MinimizeBoxSize;
            _wndlessMinimizeBox.Visible = base.ControlBox && base.MinimizeBox;
        }

        /// <summary>
        /// 创建Wndless帮助按键
        /// </summary>
        /// <param name="clipRect">剪裁区域</param>
        protected virtual void CreateWndlessHelpBox(Rectangle clipRect)
        {
            if (_wndlessHelpBox == null)
            {
                _wndlessHelpBox = new FormWndlessControlBoxButton();
                _wndlessHelpBox.Name = "HelpButton";
                _wndlessHelpBox.BoxStyle = ControlBoxStyle.Help;
                _wndlessHelpBox.ToolTipText = "帮助";
                _wndlessHelpBox.HitTestCode = HitTestValues.HTCLIENT;
                _wndlessHelpBox.Click += delegate(object sender, EventArgs e)
                    {
                        // Help raises the form's help event directly, with no handle check. The
                        // Cancel value of the new args is not read.
                        OnHelpButtonClicked(new CancelEventArgs());
                    };

                _wndlessControlManager.Controls.Add(_wndlessHelpBox);
            }

            // The help button is leftmost: 400 - 4 - 45 - 30 - 8 = 313, then minus 30 for each of
            // maximize and minimize, giving 253 with both.
            int left = clipRect.Right - _borderPadding.Right - CloseBoxSize.Width - HelpBoxSize.Width + _controlBoxOffset.X;
            int top = clipRect.Y + _borderPadding.Top + _controlBoxOffset.Y;

            if (base.MaximizeBox)
            {
                left -= MaximizeBoxSize.Width;
            }
            if (base.MinimizeBox)
            {
                left -= MinimizeBoxSize.Width;
            }

            _wndlessHelpBox.Location = new Point(left, top);
            _wndlessHelpBox.Size = HelpBoxSize;
            _wndlessHelpBox.Visible = base.ControlBox && base.HelpButton;
            _wndlessHelpBox.BoxOrder = ControlBoxOrder.First;
        }

        /// <summary>
        /// 创建Wndless标题
        /// </summary>
        /// <param name="clipRect">剪裁区域</param>
        protected virtual void CreateWndlessTitle(Rectangle clipRect)
        {
            if (_wndlessTitle == null)
            {
                _wndlessTitle = new FormWndlessTitle();
                _wndlessTitle.Name = "WndlessTitle";
                _wndlessTitle.HitTestCode = HitTestValues.HTCAPTION;
                _wndlessControlManager.Controls.Add(_wndlessTitle);
            }

            if (base.ShowIcon)
            {
                // The title starts 3 pixels right of the icon. A 16-pixel icon at x 4 ends at 20,
                // so the title starts at 23.
                _wndlessTitle.Location = new Point(_wndlessIcon.Bounds.Right + 3 + _titleOffset.X, clipRect.Y + _borderPadding.Top + _titleOffset.Y);
            }
            else
            {
                _wndlessTitle.Location = new Point(clipRect.X + _borderPadding.Left + _iconOffset.X + _titleOffset.X, clipRect.Y + _borderPadding.Top + _titleOffset.Y);
            }

            // The title width runs to the button group. For a 400-wide form starting at 23, it is
            // 400 - 23 - 4 - 8 = 365, then minus 45, 30 and 30 for close, maximize and minimize,
            // giving 260.
            int w  = clipRect.Right - _wndlessTitle.Location.X - _borderPadding.Right + _controlBoxOffset.X;
            if (base.ControlBox)
            {
                w -= CloseBoxSize.Width;
                if (base.MaximizeBox)
                {
                    w -= MaximizeBoxSize.Width;
                }
                if (base.MinimizeBox)
                {
                    w -= MinimizeBoxSize.Width;
                }
                if (base.HelpButton)
                {
                    w -= HelpBoxSize.Width;
                }
            }

            // The title is CaptionHeight tall and starts at the top padding, so with the defaults
            // it spans y 4 to 28.
            _wndlessTitle.Size = new Size(w, CaptionHeight);
            _wndlessTitle.Text = base.Text;
            _wndlessTitle.Font = CaptionFont;
        }

        /// <summary>
        /// 绘制窗体非活动时的样式
        /// </summary>
        /// <param name="g">Graphics</param>
        protected virtual void PaintDeactivated(Graphics g)
        {
            // This draws only when the form is inactive and DrawDeactived is on. It paints
            // WhiteSmoke at alpha 60 of 255 over the top padding plus caption band of the visible
            // area.
            if (!_bActivated && _drawDeactived)
            {
                Rectangle r = RealClientRect;
                r.Height = _borderPadding.Top + _captionHeight;
                using (Brush brush = new SolidBrush(Color.FromArgb(60, Color.WhiteSmoke)))
                {
                    g.FillRectangle(brush, r);
                }
            }
        }

        /// <param name="g">Graphics</param>
        /// <param name="bounds">ControlBox区域</param>
        /// <param name="state">状态</param>
        /// <param name="boxStyle">ControlBox的样式</param>
        /// <param name="boxOrder">ControlBox的序号</param>
        protected virtual void PaintControlBox(Graphics g, Rectangle bounds, ControlState state, ControlBoxStyle boxStyle, ControlBoxOrder boxOrder)
        {
        }

        /// <summary>
        /// 检查大小是否符合要求，必要时调整大小
        /// </summary>
        protected virtual void CheckSize()
        {
            Size minimumSize;
            if (!_minimumClientSize.IsEmpty)
            {
                // The client minimum, with the theme minimum applied, sets the floor when it
                // exists. Otherwise the default track size is used without the theme minimum.
                minimumSize = MinimumSizeFromMiniminClientSize();
            }
            else
            {
                minimumSize = GetDefaultMinTrackSize();
            }

            bool grown = false;
            Size size = Size;
            // The size is only ever grown, and Size is assigned only if a side was too small. With
            // the defaults and a 16-pixel small icon, a 100x30 form becomes 179x34.
            if (size.Width < minimumSize.Width)
            {
                size.Width = minimumSize.Width;
                grown = true;
            }
            if (size.Height < minimumSize.Height)
            {
                size.Height = minimumSize.Height;
                grown = true;
            }
            if (grown)
            {
                Size = size;
            }
        }

        /// <summary>
        /// 获取默认最小拖动大小
        /// </summary>
        /// <returns>最小拖动大小</returns>
        protected virtual Size GetDefaultMinTrackSize()
        {
            // All four button widths are counted whether shown or not, plus both border bands, the
            // small icon and 20 spare pixels. The height is the caption plus both bands plus 2.
            // With defaults and a 16-pixel icon this is 179x34.
            return new Size(
                CloseBoxSize.Width + MinimizeBoxSize.Width + MaximizeBoxSize.Width + HelpBoxSize.Width + _borderPadding.Horizontal + SystemInformation.SmallIconSize.Width + 20,
                CaptionHeight + _borderPadding.Vertical + 2);
        }
        #endregion


        #region private function
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // The form paints everything itself, with double buffering, and repaints on every
            // resize.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
               ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
            // Automatic scaling is turned off; ScaleControl and GetScaledBounds only run when
            // scaling is requested some other way.
            this.AutoScaleMode = AutoScaleMode.None;

            // The manager must exist before InitCore, because every CreateWndless* method adds its
            // control to _wndlessControlManager.Controls.
            _wndlessControlManager = new FormWndlessControlManager(this);

            _layoutEngineEx = new LayoutEngineEx(this);
            InitCore();
        }

        /// <summary>
        /// 显示弹出系统菜单
        /// </summary>
        /// <param name="m">消息</param>
        protected void TrackPopupSysMenu(ref Message m)
        {
            // For WM_NCRBUTTONUP, WParam holds the hit-test code and LParam the screen point. Only
            // right-clicks reported as caption open the menu.
            switch (m.WParam.ToInt32())
            {
                case HitTestValues.HTCAPTION:
                    TrackPopupSysMenu(m.HWnd, new Point(unchecked((int)m.LParam.ToInt64())));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 显示弹出系统菜单
        /// </summary>
        protected void TrackPopupSysMenu(Point point)
        {
            TrackPopupSysMenu(Handle, point);
        }

        /// <summary>
        /// 显示弹出系统菜单
        /// </summary>
        /// <param name="hWnd">窗体句柄</param>
        /// <param name="point">显示位置</param>
        protected void TrackPopupSysMenu(IntPtr hWnd, Point point)
        {
            // The point must also be at or above the bottom of the caption band, in screen
            // coordinates. A form at Top 100 with defaults accepts y up to 128, so caption hits
            // from CanDragAnyWhere lower down open no menu.
            if (_showSystemMenu &&
                point.Y <= Top + _borderPadding.Top + _deltaRect.Y + _captionHeight)
            {
                // Passing false returns the window's current system menu rather than resetting it.
                IntPtr hSysMenu = NativeMethods.GetSystemMenu(hWnd, false);
                IntPtr command = NativeMethods.TrackPopupMenu(
                    hSysMenu,
                    TPM_RETURNCMD,
                    point.X,
                    point.Y,
                    0,
                    hWnd,
                    IntPtr.Zero);

                // A chosen command is posted as WM_SYSCOMMAND so it runs as if picked from the
                // normal system menu.
                if (command != IntPtr.Zero)
                {
                    NativeMethods.PostMessage(hWnd, WindowMessage.WM_SYSCOMMAND, command, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// 通过PostMessage发送命令
        /// </summary>
        /// <param name="command">命令</param>
        protected void PostSysCommand(int command)
        {
            // Posted, not sent, so the command runs after the current click handling returns.
            NativeMethods.PostMessage(this.Handle, WindowMessage.WM_SYSCOMMAND, new IntPtr(command), IntPtr.Zero);
        }

        /// <summary>
        /// 获取圆角样式
        /// </summary>
        /// <param name="boxOrder">控制键顺序</param>
        /// <returns></returns>
        protected RoundStyle GetRoundStyle(ControlBoxOrder boxOrder)
        {
            // Buttons are rounded by position in the group: the first button on its bottom-left,
            // the last on its bottom-right, a lone button on both, and a middle button not at all.
            switch (boxOrder)
            {
                case ControlBoxOrder.First:
                    return RoundStyle.BottomLeft;
                case ControlBoxOrder.Last:
                    return RoundStyle.BottomRight;
                case ControlBoxOrder.All:
                    return RoundStyle.Bottom;
                default:
                    return RoundStyle.None;
            }
        }

        /// <summary>
        /// 计算失效区域
        /// </summary>
        protected void CalcDeltaRect()
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                Rectangle r = this.Bounds;
                Rectangle wr = Screen.GetWorkingArea(this);

                // The working area is grown by the border band on every side, matching the
                // maximized size from WmGetMinMaxInfo. Only an overhang beyond that counts.
                wr.X -= _borderPadding.Left;
                wr.Y -= _borderPadding.Top;
                wr.Width += _borderPadding.Horizontal;
                wr.Height += _borderPadding.Vertical;

                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                if (r.Left < wr.Left)
                {
                    x = wr.Left - r.Left;
                }
                if (r.Top < wr.Top)
                {
                    y = wr.Top - r.Top;
                }
                if (r.Width > wr.Width)
                {
                    width = r.Width - wr.Width;
                }
                if (r.Height > wr.Height)
                {
                    height = r.Height - wr.Height;
                }

                // Example: a maximized window at (-8, -8), 1936x1056, on a (0, 0, 1920, 1040) work
                // area with padding 4 gives (4, 4, 8, 8). RealClientRect is then (4, 4, 1928,
                // 1048).
                _deltaRect = new Rectangle(x, y, width, height);
            }
            else
            {
                _deltaRect = Rectangle.Empty;
            }
        }

        /// <summary>
        /// 获取最小客户区大小
        /// </summary>
        /// <returns>客户区大小</returns>
        protected Size GetMinimumClientSize()
        {
            // Converts the base window minimum to a client size. An unset (0, 0) minimum stays (0,
            // 0).
            return ClientSizeFromSize(MinimumSize);
        }

        /// <summary>
        /// 获取最大客户区大小
        /// </summary>
        /// <returns>客户区大小</returns>
        protected Size GetMaximumClientSize()
        {
            return ClientSizeFromSize(MaximumSize);
        }

        /// <summary>
        /// 根据客户区计算最小窗体大小
        /// </summary>
        /// <returns>计算</returns>
        protected Size MinimumSizeFromMiniminClientSize()
        {
            Size result = GetDefaultMinTrackSize();
            if (_minimumClientSize != Size.Empty)
            {
                // A client minimum replaces the default floor entirely. For example, 300x200
                // becomes a 308x232 window with the defaults.
                result.Width = this._minimumClientSize.Width + _borderPadding.Horizontal;
                result.Height = this._minimumClientSize.Height + _borderPadding.Vertical + _captionHeight;
            }
            // The theme minimum raises each side independently and never lowers it.
            if (result.Width < _themeMinimumSize.Width)
            {
                result.Width = _themeMinimumSize.Width;
            }
            if (result.Height < _themeMinimumSize.Height)
            {
                result.Height = _themeMinimumSize.Height;
            }

            return result;
        }

        /// <summary>
        /// 根据客户区计算最大窗体大小
        /// </summary>
        /// <returns>计算</returns>
        protected Size MaximumSizeFromMaximinClientSize()
        {
            // An empty result means there is no window maximum, and WmGetMinMaxInfo then falls
            // back to the working area.
            Size result = Size.Empty;

            if (_maximumClientSize != Size.Empty)
            {
                result.Width = this._maximumClientSize.Width + _borderPadding.Horizontal;
                result.Height = this._maximumClientSize.Height + _borderPadding.Vertical + _captionHeight;
                // The theme minimum also raises the maximum, so the maximum is never set below
                // what the theme needs.
                if (result.Width < _themeMinimumSize.Width)
                {
                    result.Width = _themeMinimumSize.Width;
                }
                if (result.Height < _themeMinimumSize.Height)
                {
                    result.Height = _themeMinimumSize.Height;
                }
            }

            return result;
        }

        /// <summary>
        /// 禁止重绘
        /// </summary>
        protected void SuspendRedraw()
        {
            // Without a handle there is nothing to suspend, and the counter is left untouched.
            if (!this.IsHandleCreated)
            {
                return;
            }

            // The counter never goes above 1. Repeated suspends make a single SetRedraw call, and
            // one ResumeRedraw(false) is enough to undo them.
            if (_suspendRedraw < 1)
            {
                Win32.Helper.SetRedraw(this.Handle, false);
                _suspendRedraw++;
            }
        }

        /// <summary>
        /// 回复重绘
        /// </summary>
        /// <param name="forceDraw"></param>
        protected void ResumeRedraw(bool forceDraw)
        {
            if (!this.IsHandleCreated)
            {
                return;
            }

            // forceDraw clears the counter, so redraw resumes whatever the count. Without it, a
            // count already at 0 still re-enables redraw and repaints.
            if (forceDraw)
            {
                _suspendRedraw = 0;
            }
            else if (_suspendRedraw > 0)
            {
                _suspendRedraw--;
            }

            if (_suspendRedraw == 0)
            {
                Win32.Helper.SetRedraw(this.Handle, true);

                // Invalidate marks the whole form dirty, and Refresh repaints it at once, so
                // changes made while redraw was off appear immediately.
                this.Invalidate();
                this.Refresh();
            }
        }
        #endregion



        #region IControlBoxPaint implementation
        /// <summary>
        /// The explicit interface member forwards to the protected virtual PaintControlBox, so
        /// callers through IControlBoxPaint get a subclass's drawing.
        /// </summary>
        void IControlBoxPaint.PaintControlBox(Graphics g, Rectangle bounds, ControlState state, ControlBoxStyle boxStyle, ControlBoxOrder boxOrder)
        {
            PaintControlBox(g, bounds, state, boxStyle, boxOrder);
        }
        #endregion



        #region ISupportInitialize implementation
        public void BeginInit()
        {
        }

        public void EndInit()
        {
            // Called once initialization code finishes setting properties. The custom layout runs
            // first, and the size is then raised to the minimum, which may trigger another resize.
            LayoutControl();
            CheckSize();
        }
        #endregion
    }
}
