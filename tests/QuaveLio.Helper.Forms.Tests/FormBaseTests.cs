/*
 * Runs xUnit checks on FormBase, the borderless themed form, through a 400×300 TestForm subclass.
 * The subclass records every control-box paint, finds caption parts by name, and drives the form
 * directly by calling its WndProc, OnPaint and mouse handlers, so tests need not wait for real
 * input. Each test shows the form and then asserts on several things: the region, the layout, the
 * caption parts, hit-test codes, size limits, opacity, activation shading, and the requests the
 * form sends to the X11 window manager. The X11 P/Invokes watch the root window so that maximize
 * and minimize clicks can be seen as client messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using QuaveLio.Helper.Forms.Theme;
using QuaveLio.Helper.Forms.WndlessControls;
using QuaveLio.Helper.Win32;
using QuaveLio.Helper.Win32.Struct;
using Xunit;

namespace QuaveLio.Helper.Forms.Tests
{
    public class FormBaseTests
    {
        /// <summary>
        /// 测试用窗体：如调用者那样派生 FormBase，绘制控制按键时记下参数
        /// </summary>
        private class TestForm : FormBase
        {
            /// <summary>
            /// Each entry joins style, state, order and the left edge of the bounds with spaces, so
            /// tests can compare the exact paint sequence as strings.
            /// </summary>
            public readonly List<string> Boxes = new List<string>();

            public TestForm()
            {
                // Every coordinate used in the tests below (buttons at 283/313/343, border zones
                // at 1 and 398) assumes this 400×300 size.
                this.Size = new Size(400, 300);
            }

            protected override void PaintControlBox(Graphics g, Rectangle bounds, ControlState state, ControlBoxStyle boxStyle, ControlBoxOrder boxOrder)
            {
                this.Boxes.Add(boxStyle + " " + state + " " + boxOrder + " " + bounds.X);
                // Filling the button bounds with lime lets Render output show exactly which pixels
                // the control-box paint covered.
                g.FillRectangle(Brushes.Lime, bounds);
            }

            /// <summary>
            /// Does a linear search of the manager's parts by Name and returns null when none
            /// matches. A null then fails the test at the first member access.
            /// </summary>
            public WndlessControl Part(string name)
            {
                foreach (WndlessControl part in this.WndlessControlManager.Controls)
                {
                    if (part.Name == name)
                    {
                        return part;
                    }
                }
                return null;
            }

            public string Tip
            {
                get
                {
                    // This reads the private _toolTip field by reflection, so renaming that field
                    // in FormWndlessControlManager makes field null and every Tip read throws.
                    FieldInfo field = typeof(FormWndlessControlManager).GetField("_toolTip", BindingFlags.Instance | BindingFlags.NonPublic);
                    return ((ToolTip)field.GetValue(this.WndlessControlManager)).GetToolTip(this);
                }
            }

            public bool Active
            {
                get { return this.BActivated; }
            }

            /// <summary>
            /// Hides the base property with a write-only setter so tests can set the base
            /// ThemeMinimumSize value.
            /// </summary>
            public new Size ThemeMinimumSize
            {
                set { base.ThemeMinimumSize = value; }
            }

            public Bitmap Render()
            {
                // The bitmap is form-sized, not client-sized, so caption and border pixels can be
                // sampled at window coordinates.
                Bitmap bmp = new Bitmap(this.Width, this.Height);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // The black background is the baseline: any pixel a test finds non-black was
                    // drawn by OnPaint or PaintDeactivated.
                    g.Clear(Color.Black);
                    this.OnPaint(new PaintEventArgs(g, this.ClientRectangle));
                    // PaintDeactivated runs after OnPaint so its shade lies on top of the caption,
                    // as the activation test expects.
                    this.PaintDeactivated(g);
                }
                return bmp;
            }

            public IntPtr Send(int msg, IntPtr wParam, IntPtr lParam)
            {
                // Calls WndProc synchronously instead of posting, so the result and any state
                // change are visible as soon as Send returns.
                Message m = Message.Create(this.Handle, msg, wParam, lParam);
                this.WndProc(ref m);
                return m.Result;
            }

            public int HitTest(int x, int y)
            {
                Point p = this.PointToScreen(new Point(x, y));
                // WM_NCHITTEST takes screen coordinates packed as y in the high word and x in the
                // low word. Masking x with 0xFFFF keeps a negative x from spreading into the y
                // bits.
                return this.Send(WindowMessage.WM_NCHITTEST, IntPtr.Zero, (IntPtr)((p.Y << 16) | (p.X & 0xFFFF))).ToInt32();
            }

            /// <summary>
            /// MoveTo sends no button by default, while Down and Up always use the left button with
            /// one click. MoveTo with MouseButtons.Left is therefore a drag.
            /// </summary>
            public void MoveTo(int x, int y, MouseButtons button = MouseButtons.None) { this.OnMouseMove(new MouseEventArgs(button, 0, x, y, 0)); }
            public void Down(int x, int y) { this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Up(int x, int y) { this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Out() { this.OnMouseLeave(EventArgs.Empty); }
        }

        [Fact]
        public void Frame_RoundedRegionAndDisplayRectangleInsideIt()
        {
            using (TestForm form = new TestForm())
            {
                Panel panel = new Panel();
                panel.Dock = DockStyle.Fill;
                form.Controls.Add(panel);
                form.Show();

                Assert.Equal(new Size(400, 300), form.Size);
                // (0,0) lies outside the rounded top-left corner, while (6,0) on the same edge is
                // inside, so the corner is cut by more than 6 pixels along the top.
                Assert.False(form.Region.IsVisible(0, 0));
                Assert.True(form.Region.IsVisible(6, 0));
                Assert.True(form.Region.IsVisible(200, 150));
                // The display rectangle leaves a 4-pixel border on the left, right and bottom and
                // a 28-pixel caption on top: 400−8=392 wide, 300−28−4=268 high.
                Assert.Equal(new Rectangle(4, 28, 392, 268), form.DisplayRectangle);
                Assert.Equal(form.DisplayRectangle, panel.Bounds);

                form.RoundStyle = RoundStyle.Bottom;
                // With RoundStyle.Bottom only the bottom corners are cut, so the top-left pixel
                // returns and the bottom-left one (0,299) drops out.
                Assert.True(form.Region.IsVisible(0, 0));
                Assert.False(form.Region.IsVisible(0, 299));
            }
        }

        [Fact]
        public void CaptionParts_PlacedAndChangedByFormProperties()
        {
            using (TestForm form = new TestForm())
            {
                form.Show();
                // The caption buttons sit 30 pixels apart from right to left: close at 343,
                // maximize at 313, minimize at 283.
                Assert.Equal(343, form.Part("CloseButton").Location.X);
                Assert.Equal(313, form.Part("MaximizeButton").Location.X);
                Assert.Equal(283, form.Part("MinimizeButton").Location.X);
                Assert.False(form.Part("HelpButton").Visible);

                form.Text = "Title";
                Assert.Equal("Title", ((FormWndlessTitle)form.Part("WndlessTitle")).Text);
                Font font = new Font(FontFamily.GenericSansSerif, 12F);
                form.CaptionFont = font;
                Assert.Same(font, ((FormWndlessTitle)form.Part("WndlessTitle")).Font);
                form.Icon = SystemIcons.Warning;
                Assert.Same(SystemIcons.Warning, ((FormWndlessIcon)form.Part("WndlessIcon")).Icon);

                form.MaximizeBox = false;
                Assert.False(form.Part("MaximizeButton").Visible);
                // Once maximize is hidden, minimize takes its slot at 313, and the help button
                // shown next takes the freed slot at 283.
                Assert.Equal(313, form.Part("MinimizeButton").Location.X);
                form.HelpButton = true;
                Assert.True(form.Part("HelpButton").Visible);
                Assert.Equal(283, form.Part("HelpButton").Location.X);
                form.MinimizeBox = false;
                // With both minimize and maximize hidden, close is the only box and so gets
                // BoxOrder All rather than First, Middle or Last.
                Assert.Equal(ControlBoxOrder.All, ((FormWndlessControlBoxButton)form.Part("CloseButton")).BoxOrder);

                int titleX = form.Part("WndlessTitle").Location.X;
                form.ShowIcon = false;
                Assert.False(form.Part("WndlessIcon").Visible);
                // Only the direction is checked: hiding the icon shifts the title left by some
                // amount.
                Assert.True(form.Part("WndlessTitle").Location.X < titleX);

                form.ControlBox = false;
                // ControlBox=false hides the help button too, even though HelpButton was set to
                // true above.
                Assert.False(form.Part("CloseButton").Visible);
                Assert.False(form.Part("HelpButton").Visible);
            }
        }

        [Fact]
        public void CaptionParts_PaintedByTheFormsPaint()
        {
            using (TestForm form = new TestForm())
            {
                form.Text = "WWWWWW";
                form.ForeColor = Color.Red;
                form.Icon = SystemIcons.Error;
                form.Show();
                Assert.True(Ui.Pump(() => form.Boxes.Count > 0, 3000));
                // (350,10) lies inside the close button, which starts at x=343.
                form.MoveTo(350, 10);
                // The hover is drawn by the paint that the message loop runs, as on screen.
                Assert.True(Ui.Pump(() => form.Boxes.Contains("Close Hover Last 343"), 3000));
                // Recorded entries are cleared so that Render's synchronous paint alone is
                // compared.
                form.Boxes.Clear();
                using (Bitmap bmp = form.Render())
                {
                    // The expected order is close, maximize, minimize, with BoxOrder Last, Middle
                    // and First running from right to left.
                    Assert.Equal(new[] { "Close Hover Last 343", "Maximize Normal Middle 313", "Minimize Normal First 283" }, form.Boxes.ToArray());
                    // (360,10) is inside the close button, so this pixel must carry the lime fill
                    // from PaintControlBox.
                    Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(360, 10).ToArgb());

                    Rectangle title = form.Part("WndlessTitle").Bounds;
                    bool red = false;
                    // Scans the title bounds column by column and stops at the first strongly red
                    // pixel. The loose thresholds accept anti-aliased text drawn in ForeColor.
                    for (int x = title.Left; x < title.Right && !red; x++)
                    {
                        for (int y = title.Top; y < title.Bottom && !red; y++)
                        {
                            Color c = bmp.GetPixel(x, y);
                            red = c.R > 150 && c.G < 80 && c.B < 80;
                        }
                    }
                    Assert.True(red);

                    Rectangle icon = form.Part("WndlessIcon").Bounds;
                    // Only the icon's center pixel is sampled: anything but the black background
                    // counts as the icon having been drawn.
                    Assert.NotEqual(Color.Black.ToArgb(), bmp.GetPixel(icon.X + icon.Width / 2, icon.Y + icon.Height / 2).ToArgb());
                }
            }
        }

        [Fact]
        public void Mouse_HoverPressTipAndClicks()
        {
            // Not wrapped in using, because the final click on close is expected to dispose the
            // form itself.
            TestForm form = new TestForm();
            form.HelpButton = true;
            int help = 0;
            form.HelpButtonClicked += delegate { help++; };
            form.Show();
            WndlessControl close = form.Part("CloseButton");

            form.MoveTo(360, 10);
            Assert.Equal(ControlState.Hover, close.State);
            Assert.Equal("关闭", form.Tip);
            form.Down(360, 10);
            Assert.Equal(ControlState.Pressed, close.State);
            // Moving off the pressed close button with the left button held returns it to Normal,
            // and releasing at (200,150) must not close the form.
            form.MoveTo(200, 150, MouseButtons.Left);
            Assert.Equal(ControlState.Normal, close.State);
            Assert.Equal("", form.Tip);
            form.Up(200, 150);
            Assert.False(form.IsDisposed);

            form.MoveTo(270, 10);
            // Mouse leave resets the help button's state and clears the tooltip; the later down
            // and up at the same point still count as one click.
            form.Out();
            Assert.Equal(ControlState.Normal, form.Part("HelpButton").State);
            Assert.Equal("", form.Tip);
            form.Down(270, 10);
            form.Up(270, 10);
            Assert.Equal(1, help);

            // A handler that throws is reported as Windows Forms reports it, not dropped.
            Exception reported = null;
            ThreadExceptionEventHandler report = delegate (object sender, ThreadExceptionEventArgs e) { reported = e.Exception; };
            MouseEventHandler fail = delegate { throw new InvalidOperationException(); };
            Application.ThreadException += report;
            form.MouseMove += fail;
            // The lParam packs client y=150 in the high word and x=200 in the low word.
            // Dispatching it through WndProc must route the handler's exception to
            // Application.ThreadException.
            form.Send(0x0200 /* WM_MOUSEMOVE */, IntPtr.Zero, (IntPtr)((150 << 16) | 200));
            // Both handlers are removed before asserting, so a failure here cannot leak into the
            // later clicks or into other tests.
            form.MouseMove -= fail;
            Application.ThreadException -= report;
            Assert.IsType<InvalidOperationException>(reported);

            form.Down(360, 10);
            form.Up(360, 10);
            // A full press and release on close is expected to end with the form disposed.
            Assert.True(Ui.Pump(() => form.IsDisposed, 3000));
        }

        [Fact]
        public void HitTest_BorderZonesPartsAndClient()
        {
            using (TestForm form = new TestForm())
            {
                form.Show();
                // x or y at 1 from an edge falls in the resize zone, and corners take the diagonal
                // codes.
                Assert.Equal(HitTestValues.HTTOPLEFT, form.HitTest(1, 1));
                Assert.Equal(HitTestValues.HTTOPRIGHT, form.HitTest(398, 1));
                Assert.Equal(HitTestValues.HTBOTTOMLEFT, form.HitTest(1, 298));
                Assert.Equal(HitTestValues.HTBOTTOMRIGHT, form.HitTest(398, 298));
                Assert.Equal(HitTestValues.HTTOP, form.HitTest(200, 1));
                Assert.Equal(HitTestValues.HTBOTTOM, form.HitTest(200, 298));
                Assert.Equal(HitTestValues.HTLEFT, form.HitTest(1, 150));
                Assert.Equal(HitTestValues.HTRIGHT, form.HitTest(398, 150));

                // A caption button reports HTCLIENT so the form's own mouse handling receives the
                // click, while empty caption at (100,15) reports HTCAPTION for dragging.
                Assert.Equal(HitTestValues.HTCLIENT, form.HitTest(360, 10));
                Assert.Equal(HitTestValues.HTCAPTION, form.HitTest(100, 15));
                // (10,15) is the icon area, which reports HTSYSMENU while the system menu is
                // enabled.
                Assert.Equal(HitTestValues.HTSYSMENU, form.HitTest(10, 15));
                Assert.Equal(HitTestValues.HTCLIENT, form.HitTest(200, 150));

                form.ShowSystemMenu = false;
                form.CanDragAnyWhere = true;
                form.CanResize = false;
                // With the system menu off, dragging anywhere on, and resizing off, the icon, the
                // client and the former left border zone all report HTCAPTION.
                Assert.Equal(HitTestValues.HTCAPTION, form.HitTest(10, 15));
                Assert.Equal(HitTestValues.HTCAPTION, form.HitTest(200, 150));
                Assert.Equal(HitTestValues.HTCAPTION, form.HitTest(1, 150));
            }
        }

        [Fact]
        public void SystemMenu_CaptionRightClickChoosesNothing()
        {
            using (TestForm form = new TestForm())
            {
                form.Show();
                Point p = form.PointToScreen(new Point(100, 15));
                // Unlike HitTest, x is not masked here, so this packing assumes non-negative
                // screen coordinates.
                form.Send(WindowMessage.WM_NCRBUTTONUP, (IntPtr)HitTestValues.HTCAPTION, (IntPtr)((p.Y << 16) | p.X));
                // The pending messages are processed so that any effect of the menu dismissal
                // appears before the assertions.
                Application.DoEvents();
                Assert.True(form.Visible);
                Assert.False(form.IsDisposed);
            }
        }

        [Fact]
        public void Layout_MaximizedOverhangMovesTopLeftControlsOnce()
        {
            using (TestForm form = new TestForm())
            {
                Button child = new Button();
                child.Location = new Point(50, 60);
                form.Controls.Add(child);

                // Before a handle exists the form reports the state it was given.
                form.WindowState = FormWindowState.Maximized;
                Rectangle work = Screen.GetWorkingArea(form);
                // The bounds overhang the working area by 10 on each side, as a maximized window
                // does.
                form.Bounds = new Rectangle(work.X - 10, work.Y - 10, work.Width + 20, work.Height + 20);
                form.PerformLayout();
                // Layout runs twice: the child must move only once, by 10−4=6 on each axis, giving
                // (56,66) and not (62,72).
                form.PerformLayout();
                Assert.Equal(new Point(56, 66), child.Location);

                form.WindowState = FormWindowState.Normal;
                form.PerformLayout();
                // Returning to Normal undoes the same shift exactly, giving back (50,60).
                Assert.Equal(new Point(50, 60), child.Location);
            }
        }

        private static MINMAXINFO MinMaxInfo(TestForm form)
        {
            // An unmanaged MINMAXINFO is passed as lParam, as Windows does. It is zeroed first so
            // the form's handler fills fields over known values, and it is freed in finally even
            // if Send throws.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MINMAXINFO)));
            try
            {
                Marshal.StructureToPtr(new MINMAXINFO(), ptr, false);
                form.Send(WindowMessage.WM_GETMINMAXINFO, IntPtr.Zero, ptr);
                return (MINMAXINFO)Marshal.PtrToStructure(ptr, typeof(MINMAXINFO));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        [Fact]
        public void SizeLimits_MinMaxInfoAndEndInit()
        {
            using (TestForm form = new TestForm())
            {
                Rectangle work = Screen.GetWorkingArea(form);
                MINMAXINFO mmi = MinMaxInfo(form);
                // The maximized position and size extend the working area by the 4-pixel border on
                // every side: −4 on position and +8 on size.
                Assert.Equal(new Point(work.X - 4, work.Y - 4), mmi.maxPosition);
                Assert.Equal(new Size(work.Width + 8, work.Height + 8), mmi.maxTrackSize);
                int iconWidth = SystemInformation.SmallIconSize.Width;
                Assert.Equal(new Size(143 + iconWidth + 20, 34), mmi.minTrackSize);

                form.MaximumClientSize = new Size(500, 400);
                form.MinimumClientSize = new Size(200, 100);
                mmi = MinMaxInfo(form);
                // Client limits are turned into window limits by adding the frame: 500+8=508 wide
                // and 400+28+4=432 high; likewise 200→208 and 100→132.
                Assert.Equal(new Size(508, 432), mmi.maxTrackSize);
                Assert.Equal(new Size(208, 132), mmi.minTrackSize);
                form.ThemeMinimumSize = new Size(300, 50);
                // The theme minimum is combined per dimension with the client-derived one: width
                // max(300,208)=300 and height max(50,132)=132.
                Assert.Equal(new Size(300, 132), MinMaxInfo(form).minTrackSize);

                Button child = new Button();
                child.Location = new Point(0, 10);
                form.BeginInit();
                form.Controls.Add(child);
                // Inside BeginInit/EndInit the 100×20 size is applied only at EndInit, where it is
                // raised to the 300×132 minimum set above.
                form.Size = new Size(100, 20);
                form.EndInit();
                Assert.Equal(new Point(4, 28), child.Location);
                Assert.Equal(new Size(300, 132), form.Size);
            }
        }

        [Fact]
        public void Opacity_FollowsThemeManagerWhileAllowed()
        {
            // ThemeManager.Opacity is static, so it is restored to 1.0 in finally to keep other
            // tests and forms unaffected.
            try
            {
                ThemeManager.Opacity = 0.8;
                using (TestForm form = new TestForm())
                using (TestForm fixedForm = new TestForm())
                {
                    fixedForm.CanChangeOpacity = false;
                    form.Show();
                    fixedForm.Show();
                    Assert.Equal(0.8, form.Opacity, 2);
                    Assert.Equal(1.0, fixedForm.Opacity, 2);

                    // A later change to the shared opacity must reach a form that is already
                    // shown, except one with CanChangeOpacity off.
                    ThemeManager.Opacity = 0.5;
                    Assert.Equal(0.5, form.Opacity, 2);
                    Assert.Equal(1.0, fixedForm.Opacity, 2);
                }
            }
            finally
            {
                ThemeManager.Opacity = 1.0;
            }
        }

        [Fact]
        public void Activation_NcActivateAndDeactivatedShade()
        {
            using (TestForm form = new TestForm())
            {
                form.DrawDeactived = true;
                form.Show();
                // wParam 1 marks the form active. The handler must return TRUE and set BActivated.
                Assert.Equal(Result.TRUE, form.Send(WindowMessage.WM_NCACTIVATE, (IntPtr)1, IntPtr.Zero));
                Assert.True(form.Active);
                using (Bitmap bmp = form.Render())
                {
                    Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(200, 20).ToArgb());
                }

                form.Send(WindowMessage.WM_NCACTIVATE, IntPtr.Zero, IntPtr.Zero);
                Assert.False(form.Active);
                using (Bitmap bmp = form.Render())
                {
                    // WhiteSmoke at alpha 60 over the caption; the client below is left alone.
                    Assert.InRange(bmp.GetPixel(200, 20).R, 50, 65);
                    // y=40 is below the 28-pixel caption, inside the client area, which the
                    // deactivated shade must not touch.
                    Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(200, 40).ToArgb());
                }
            }
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XSelectInput(IntPtr display, IntPtr window, IntPtr mask);

        [DllImport("libX11.so.6")]
        private static extern int XSync(IntPtr display, bool discard);

        [DllImport("libX11.so.6")]
        private static extern int XPending(IntPtr display);

        /// <summary>
        /// The event buffer is a flat array of 24 longs, as large as an XEvent on a 64-bit build.
        /// Field indices below assume 8-byte slots.
        /// </summary>
        [DllImport("libX11.so.6")]
        private static extern int XNextEvent(IntPtr display, long[] xevent);

        /// <summary>
        /// With onlyIfExists false the atom is created if absent, so the expected values are valid
        /// before any request is sent.
        /// </summary>
        [DllImport("libX11.so.6")]
        private static extern long XInternAtom(IntPtr display, string name, bool onlyIfExists);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// 点击按键，返回窗口管理器在根窗口收到的请求：消息类型与第一个数据
        /// </summary>
        private static long[] RequestOnClick(TestForm form, string button)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            try
            {
                // SubstructureNotifyMask: the requests a window manager would be sent.
                XSelectInput(display, XDefaultRootWindow(display), (IntPtr)(1 << 19));
                // The sync makes the X server register the input selection before the click, so
                // the request it produces is not missed.
                XSync(display, false);
                Rectangle bounds = form.Part(button).Bounds;
                // Clicking 5 pixels inside the part's top-left corner keeps the press and release
                // within its bounds.
                form.Down(bounds.X + 5, bounds.Y + 5);
                form.Up(bounds.X + 5, bounds.Y + 5);
                long[] xevent = new long[24];
                Stopwatch watch = Stopwatch.StartNew();
                // Polls for up to 2000 ms, sleeping 5 ms when nothing is queued. Events other than
                // ClientMessage are skipped, and null is returned on timeout, which fails the
                // caller's equality assertion.
                while (watch.ElapsedMilliseconds < 2000)
                {
                    if (XPending(display) == 0)
                    {
                        System.Threading.Thread.Sleep(5);
                        continue;
                    }
                    XNextEvent(display, xevent);
                    // ClientMessage (33): message_type and data.l[0].
                    if ((int)xevent[0] == 33)
                    {
                        return new[] { xevent[5], xevent[7] };
                    }
                }
                return null;
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        [Fact]
        public void Mouse_MaximizeAndMinimizeAskTheWindowManager()
        {
            using (TestForm form = new TestForm())
            {
                form.Show();
                IntPtr display = XOpenDisplay(IntPtr.Zero);
                // The atom values are read on a separate display connection that is closed at
                // once; the atoms remain valid for comparison.
                long wmState = XInternAtom(display, "_NET_WM_STATE", false);
                long changeState = XInternAtom(display, "WM_CHANGE_STATE", false);
                XCloseDisplay(display);

                // _NET_WM_STATE add (1) for SC_MAXIMIZE, WM_CHANGE_STATE IconicState (3) for
                // SC_MINIMIZE. (SC_RESTORE is not reached here: with no window manager, Mono's
                // form never becomes Maximized.)
                Assert.Equal(new[] { wmState, 1L }, RequestOnClick(form, "MaximizeButton"));
                Assert.Equal(new[] { changeState, 3L }, RequestOnClick(form, "MinimizeButton"));
            }
        }
    }
}
