/*
 * Tests ButtonEx by painting it through DrawToBitmap and reading pixels. Each test puts
 * solid-colour looks or an image strip into the static, shared ButtonEx.Style, drives the button
 * through its protected mouse handlers and checks colours at chosen points within a tolerance. The
 * constructor and Dispose both reset Style, so every test starts from a new ButtonExStyle. The
 * fade test counts the fade manager's events, and the shared-style test also checks that a
 * disposed button can be collected.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QuaveLio.Helper.Forms.ControlStyle;
using QuaveLio.Helper.Forms.Utils;
using Xunit;

namespace QuaveLio.Helper.Forms.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and disposes it afterwards, so the constructor
    /// and Dispose wrap every test.
    /// </summary>
    public class ButtonExTests : IDisposable
    {
        /// <summary>
        /// 测试用按钮：放在白色窗体上，把受保护的状态与鼠标入口交给测试
        /// </summary>
        private class TestButton : ButtonEx
        {
            /// <summary>
            /// 按钮所在的窗体
            /// </summary>
            public readonly Form Host = new Form();

            /// <summary>
            /// The white host gives the rounded corners a known background to show through.
            /// </summary>
            public TestButton()
            {
                this.Host.BackColor = Color.White;
                this.Host.Controls.Add(this);
            }

            /// <summary>
            /// This exposes the protected ControlState, so tests can check the state without
            /// reading pixels.
            /// </summary>
            public ControlState State
            {
                get { return this.ControlState; }
            }

            public IFadeManager Fader
            {
                get { return this.FadeManager; }
            }

            /// <summary>
            /// 由 Windows Forms 自身的绘制（DrawToBitmap）画出按钮
            /// </summary>
            public Bitmap Render()
            {
                // The bitmap is sized to the button, so the pixel coordinates used in the tests
                // are client coordinates of the button.
                Bitmap bmp = new Bitmap(this.Width, this.Height);
                this.DrawToBitmap(bmp, this.ClientRectangle);
                return bmp;
            }

            /// <summary>
            /// These call the protected handlers directly, so the button sees enter, leave, press
            /// and release without any real mouse input.
            /// </summary>
            public void HoverIn() { this.OnMouseEnter(EventArgs.Empty); }
            public void HoverOut() { this.OnMouseLeave(EventArgs.Empty); }
            public void Down() { this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)); }
            public void Up() { this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)); }

            protected override void Dispose(bool disposing)
            {
                // The host form belongs to this button, so the button disposes it after itself.
                base.Dispose(disposing);
                if (disposing)
                {
                    this.Host.Dispose();
                }
            }
        }

        /// <summary>
        /// Pure primaries let a single pixel tell which state's fill was painted.
        /// </summary>
        private static readonly Color NormalColor = Color.FromArgb(255, 0, 0);
        private static readonly Color HoverColor = Color.FromArgb(0, 255, 0);
        private static readonly Color PressedColor = Color.FromArgb(0, 0, 255);
        private static readonly Color DisabledColor = Color.FromArgb(128, 128, 128);

        public ButtonExTests()
        {
            // Style is static and shared by every ButtonEx; a new instance keeps one test's looks
            // from leaking into the next.
            ButtonEx.Style = new ButtonExStyle();
        }

        public void Dispose()
        {
            ButtonEx.Style = new ButtonExStyle();
        }

        /// <summary>
        /// One horizontal layer at 100 percent with both colours equal gives a flat fill inside a
        /// black border.
        /// </summary>
        private static ColorBackgroundElement Solid(Color color)
        {
            ColorBackgroundElement element = new ColorBackgroundElement();
            element.BorderColor = Color.Black;
            element.HorizontalLayers.Add(new LayerElement(1F, color, color));
            return element;
        }

        /// <summary>
        /// Each of the four states gets its own fill, so a rendered pixel shows which look was
        /// used.
        /// </summary>
        private static ButtonExColorBackgroundElement SolidLooks()
        {
            ButtonExColorBackgroundElement back = new ButtonExColorBackgroundElement();
            back.Normal = Solid(NormalColor);
            back.Hover = Solid(HoverColor);
            back.Pressed = Solid(PressedColor);
            back.Disabled = Solid(DisabledColor);
            return back;
        }

        /// <summary>
        /// Alpha is ignored, and each colour channel may differ by the tolerance (8 by default) to
        /// allow for anti-aliasing and blending.
        /// </summary>
        private static void AssertColor(Color expected, Color actual, int tolerance = 8)
        {
            Assert.True(Math.Abs(expected.R - actual.R) <= tolerance
                && Math.Abs(expected.G - actual.G) <= tolerance
                && Math.Abs(expected.B - actual.B) <= tolerance,
                "expected " + expected + " but was " + actual);
        }

        private static Color CentreOf(TestButton button)
        {
            using (Bitmap bmp = button.Render())
            {
                // The centre pixel lies well inside the border and corners, so it shows only the
                // state fill.
                return bmp.GetPixel(bmp.Width / 2, bmp.Height / 2);
            }
        }

        /// <summary>
        /// 带洋红图片与蓝色文本的按钮
        /// </summary>
        private static TestButton TextAndImageButton(Size size, string text, int imageLength, ContentAlignment imageAlign)
        {
            // Fade is off, so every state change is painted at once.
            ButtonEx.Style.UseFade = false;
            ButtonEx.Style.ColorBack = SolidLooks();
            ButtonEx.Style.Text = new TextElement { ForeColor = Color.Blue };
            // A solid magenta square, a colour no other part of the button uses, so image pixels
            // can be found by colour.
            Bitmap image = new Bitmap(imageLength, imageLength);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.Magenta);
            }
            TestButton button = new TestButton();
            button.Size = size;
            button.Text = text;
            button.Image = image;
            button.ImageAlign = imageAlign;
            return button;
        }

        private static bool IsTextPixel(Color c)
        {
            // This matches the blue text and its blended edges, but not the magenta image (red
            // channel 255), the red or white fills, or the black border.
            return c.B > 150 && c.R < 100 && c.G < 100;
        }

        [Fact]
        public void ColorTheme_PaintsEachStateInsideRoundedBorder()
        {
            ButtonEx.Style.UseFade = false;
            ButtonEx.Style.ColorBack = SolidLooks();
            using (TestButton button = new TestButton())
            {
                // Enter, press and release step through Normal, Hover and Pressed, then back to
                // Hover, because the pointer is still over the button after Up.
                AssertColor(NormalColor, CentreOf(button));
                button.HoverIn();
                AssertColor(HoverColor, CentreOf(button));
                button.Down();
                AssertColor(PressedColor, CentreOf(button));
                button.Up();
                Assert.Equal(ControlState.Hover, button.State);
                // The button is re-enabled and left again before the border checks, so those
                // checks read the Normal look.
                button.Enabled = false;
                AssertColor(DisabledColor, CentreOf(button));
                button.Enabled = true;
                button.HoverOut();

                using (Bitmap bmp = button.Render())
                {
                    // The rounded corner leaves the background; the border is drawn on the edge.
                    AssertColor(Color.White, bmp.GetPixel(0, 0));
                    // The wider tolerance of 40 allows for an anti-aliased border line.
                    AssertColor(Color.Black, bmp.GetPixel(37, 0), 40);
                }

                // With square corners the top-left pixel belongs to the border instead of the
                // white form.
                button.RoundStyle = RoundStyle.None;
                using (Bitmap bmp = button.Render())
                {
                    AssertColor(Color.Black, bmp.GetPixel(0, 0), 40);
                }

                // A radius of 2 reads back as 4, so the property does not keep a value this small.
                button.Radius = 2;
                Assert.Equal(4, button.Radius);
            }
        }

        [Fact]
        public void ColorTheme_DefaultButtonInNormalGetsFocusRing()
        {
            ButtonEx.Style.UseFade = false;
            ButtonEx.Style.ColorBack = SolidLooks();
            using (TestButton button = new TestButton())
            {
                Color plain;
                using (Bitmap bmp = button.Render())
                {
                    // This pixel is on the first row inside the top border, where the ring would
                    // be drawn.
                    plain = bmp.GetPixel(37, 1);
                }

                // NotifyDefault(true) marks the button as its form's default button without giving
                // it focus.
                button.NotifyDefault(true);
                using (Bitmap bmp = button.Render())
                {
                    // The ring's light green at alpha 180 over the red fill.
                    AssertColor(Color.FromArgb(236, 180, 107), bmp.GetPixel(37, 1), 30);
                    // The same pixel without the ring showed the plain red fill, so the change
                    // comes from the ring alone.
                    AssertColor(NormalColor, plain, 8);
                }

                // A focused button gets the ring only while DrawFocus is on.
                button.NotifyDefault(false);
                // Focus takes effect only on a visible form; DoEvents lets the focus messages be
                // handled before the button is rendered.
                button.Host.Show();
                button.Focus();
                Application.DoEvents();
                Assert.True(button.Focused);
                using (Bitmap bmp = button.Render())
                {
                    AssertColor(Color.FromArgb(236, 180, 107), bmp.GetPixel(37, 1), 30);
                }
                button.DrawFocus = false;
                using (Bitmap bmp = button.Render())
                {
                    AssertColor(NormalColor, bmp.GetPixel(37, 1), 8);
                }

                // Hover replaces the ring.
                button.HoverIn();
                using (Bitmap bmp = button.Render())
                {
                    AssertColor(HoverColor, bmp.GetPixel(37, 1), 8);
                }
            }
        }

        [Fact]
        public void ImageTheme_DrawsStateFrameByNineSlice()
        {
            // Five 20 x 20 frames: each a 4 px edge of one colour round a centre of another.
            Color[] edges = { Color.Red, Color.Lime, Color.Blue, Color.Yellow, Color.Gray };
            Color[] centres = { Color.Maroon, Color.Green, Color.Navy, Color.Olive, Color.Black };
            Bitmap strip = new Bitmap(100, 20);
            using (Graphics g = Graphics.FromImage(strip))
            {
                for (int i = 0; i < 5; i++)
                {
                    using (Brush edge = new SolidBrush(edges[i]))
                    using (Brush centre = new SolidBrush(centres[i]))
                    {
                        // The edge colour fills the whole 20 x 20 frame and the centre covers 4 to
                        // 16 on both axes, leaving a 4 px rim.
                        g.FillRectangle(edge, i * 20, 0, 20, 20);
                        g.FillRectangle(centre, i * 20 + 4, 4, 12, 12);
                    }
                }
            }
            ButtonEx.Style.UseFade = false;
            // The frame used follows the state, as the checks below assert: 0 Normal, 1 Hover, 2
            // Pressed, 3 default button, 4 Disabled.
            ButtonEx.Style.ImageBack.Bitmap.Bitmap = strip;
            ButtonEx.Style.ThemeStyle = ThemeStyle.BackImage;

            using (TestButton button = new TestButton())
            {
                // At 80 x 30 the button is larger than a 20 x 20 frame, so the centre must stretch
                // while the 4 px corners keep their size.
                button.Size = new Size(80, 30);
                Action<int> assertFrame = delegate(int i)
                {
                    using (Bitmap bmp = button.Render())
                    {
                        // Corners keep 4 px and the centre stretches over the rest. (The edges
                        // are not read: libgdiplus draws a part that is stretched along one axis
                        // only as if it were not stretched.)
                        AssertColor(edges[i], bmp.GetPixel(1, 1));
                        // The points (1, 1) and (78, 28) fall in the top-left and bottom-right
                        // corners. The points (20, 15) and (60, 20) fall in the stretched centre,
                        // which spans 4 to 75 across and 4 to 25 down.
                        AssertColor(edges[i], bmp.GetPixel(78, 28));
                        AssertColor(centres[i], bmp.GetPixel(20, 15));
                        AssertColor(centres[i], bmp.GetPixel(60, 20));
                    }
                };

                assertFrame(0);
                button.HoverIn();
                assertFrame(1);
                button.Down();
                assertFrame(2);
                // Leaving while pressed and then making the button the default shows frame 3, so
                // the default look is the one chosen when no pointer is over the button.
                button.HoverOut();
                button.NotifyDefault(true);
                assertFrame(3);
                // Disabled shows frame 4 even though the button is still the default.
                button.Enabled = false;
                assertFrame(4);
            }
        }

        /// <summary>
        /// Each row gives the image's top-left corner and the box the text must stay in, for an 80
        /// x 30 button with a 10 px image and 3 px padding. For TopCenter, for example, the image
        /// sits at x = (80 - 10) / 2 = 35, y = 3, and the text starts below it at 3 + 10 + 3 = 16.
        /// </summary>
        [Theory]
        [InlineData(ContentAlignment.TopCenter, 35, 3, 3, 16, 74, 27)]
        [InlineData(ContentAlignment.MiddleLeft, 3, 10, 16, 3, 77, 27)]
        [InlineData(ContentAlignment.MiddleRight, 67, 10, 3, 3, 64, 27)]
        [InlineData(ContentAlignment.BottomCenter, 35, 17, 3, 3, 74, 17)]
        public void TextAndImage_PlacedByImageAlign(ContentAlignment align, int imageX, int imageY, int textLeft, int textTop, int textRight, int textBottom)
        {
            using (TestButton button = TextAndImageButton(new Size(80, 30), "II", 10, align))
            {
                // A small bold font keeps the text inside the slot left beside or below the image.
                button.Font = new Font(FontFamily.GenericSansSerif, 7F, FontStyle.Bold);

                using (Bitmap bmp = button.Render())
                {
                    AssertColor(Color.Magenta, bmp.GetPixel(imageX, imageY));
                    // Both opposite corners of the 10 x 10 image, plus a red pixel just to its
                    // left, pin the image to exactly the position in the row.
                    AssertColor(Color.Magenta, bmp.GetPixel(imageX + 9, imageY + 9));
                    AssertColor(NormalColor, bmp.GetPixel(imageX - 1, imageY + 5), 40);

                    // The text is drawn in Style.Text.ForeColor, and only inside its rectangle.
                    int blue = 0;
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        for (int y = 0; y < bmp.Height; y++)
                        {
                            if (IsTextPixel(bmp.GetPixel(x, y)))
                            {
                                blue++;
                                Assert.InRange(x, textLeft, textRight);
                                Assert.InRange(y, textTop, textBottom);
                            }
                        }
                    }
                    // At least one text pixel must turn up, so the range checks cannot pass with
                    // nothing drawn.
                    Assert.True(blue > 0);
                }
            }
        }

        [Fact]
        public void Fade_BlendsIntoHoverAndBackAndPressCancels()
        {
            using (TestButton button = new TestButton())
            {
                button.Host.Show();
                int updates = 0;
                int completed = 0;
                button.Fader.Update += delegate { updates++; };
                button.Fader.Completed += delegate { completed++; };

                button.HoverIn();
                // Ten Update events and a CurrentFrame of 10 show a ten-frame fade under the
                // default style, ending in Hover.
                Assert.True(Ui.Pump(() => completed == 1, 3000));
                Assert.Equal(10, updates);
                Assert.Equal(10, button.Fader.CurrentFrame);
                Assert.Equal(ControlState.Hover, button.State);

                button.HoverOut();
                Assert.True(Ui.Pump(() => completed == 2, 3000));
                // Fading out raises ten more updates and counts CurrentFrame back down to 0,
                // ending in Normal.
                Assert.Equal(20, updates);
                Assert.Equal(0, button.Fader.CurrentFrame);
                Assert.Equal(ControlState.Normal, button.State);

                button.HoverIn();
                // Once a new fade-in has raised at least two updates, a press stops it: the frame
                // is unchanged afterwards and Completed stays at 2.
                Assert.True(Ui.Pump(() => updates >= 22, 3000));
                button.Down();
                int frame = button.Fader.CurrentFrame;
                Ui.Pump(() => false, 200);
                Assert.Equal(frame, button.Fader.CurrentFrame);
                Assert.Equal(2, completed);
                Assert.Equal(ControlState.Pressed, button.State);

                // With no width there is nothing to fade: the fade ends at once.
                button.Size = new Size(0, 20);
                button.HoverIn();
                // Completed is raised inside HoverIn itself, so the count is already 3 on the next
                // line.
                Assert.Equal(3, completed);
            }
        }

        [Fact]
        public void SharedStyle_EveryButtonFollowsItsChanges()
        {
            using (TestButton first = new TestButton())
            using (TestButton second = new TestButton())
            {
                // One layer in place of two: the bottom half is painted only from rebuilt bounds.
                ButtonEx.Style.ColorBack = SolidLooks();
                // Rows 6 and 20 lie in the upper and lower parts of the button, and both must show
                // the single red layer.
                foreach (TestButton button in new[] { first, second })
                {
                    using (Bitmap bmp = button.Render())
                    {
                        AssertColor(NormalColor, bmp.GetPixel(37, 6));
                        AssertColor(NormalColor, bmp.GetPixel(37, 20));
                    }
                }

                int colorChanged = 0;
                // Replacing the Text element counts as one colour change.
                ButtonEx.Style.ColorChanged += delegate { colorChanged++; };
                ButtonEx.Style.Text = new TextElement();
                Assert.Equal(1, colorChanged);

                // The fade setting is copied: the look changes at once, with no fade.
                ButtonEx.Style.UseFade = false;
                second.HoverIn();
                Assert.Equal(0, second.Fader.CurrentFrame);
                AssertColor(HoverColor, CentreOf(second));
            }

            // The shared style does not keep disposed buttons alive.
            WeakReference disposed = DisposedButton();
            // Collecting, waiting for finalizers and collecting again also removes anything freed
            // only after finalization, before IsAlive is read.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(disposed.IsAlive);
        }

        /// <summary>
        /// NoInlining keeps the button in this method's own frame, so no local in the test method
        /// can still root it during the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference DisposedButton()
        {
            TestButton button = new TestButton();
            button.Dispose();
            return new WeakReference(button);
        }

        [Fact]
        public void Layers_StackInOrderByPercent()
        {
            ColorBackgroundElement element = new ColorBackgroundElement();
            element.BorderColor = Color.Black;
            element.HorizontalLayers.Add(new LayerElement(0.25F, Color.Red, Color.Red));
            element.HorizontalLayers.Add(new LayerElement(0.75F, Color.Blue, Color.Blue));
            element.VerticalLayers.Add(new LayerElement(0.5F, Color.Lime, Color.Lime));
            element.VerticalLayers.Add(new LayerElement(0F, Color.Yellow, Color.Yellow));
            ButtonExColorBackgroundElement back = SolidLooks();
            back.Normal = element;
            ButtonEx.Style.UseFade = false;
            ButtonEx.Style.ColorBack = back;

            using (TestButton button = new TestButton())
            {
                // With a height of 40, the horizontal layer edges fall at Round(40 * 0.25) = 10
                // and Round(40 * 1.0) = 40. The 50 percent vertical layer ends at column 40, and
                // the 0 percent one is zero wide.
                button.Size = new Size(80, 40);
                using (Bitmap bmp = button.Render())
                {
                    // Horizontal layers from the top (rows 0-9 and 10-39), then the vertical one
                    // over the left half (columns 0-39); the empty one is skipped.
                    AssertColor(Color.Red, bmp.GetPixel(60, 8));
                    AssertColor(Color.Blue, bmp.GetPixel(60, 11));
                    // The point (41, 30) lies just right of the vertical layer, so it stays blue;
                    // (38, 8) lies just left of it, so lime covers the red.
                    AssertColor(Color.Blue, bmp.GetPixel(41, 30));
                    AssertColor(Color.Lime, bmp.GetPixel(38, 8));
                    AssertColor(Color.Lime, bmp.GetPixel(10, 30));
                }
            }
        }

        [Fact]
        public void CalcRects_NarrowButtonDrawsNeitherImageNorText()
        {
            using (TestButton button = TextAndImageButton(new Size(5, 26), "Text", 16, ContentAlignment.MiddleLeft))
            {
                using (Bitmap bmp = button.Render())
                {
                    // The image slot would be 5 - 6 = -1 px wide and the text's 5 - 2 - 6: both
                    // are floored to nothing.
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        for (int y = 0; y < bmp.Height; y++)
                        {
                            Color c = bmp.GetPixel(x, y);
                            Assert.NotEqual(Color.Magenta.ToArgb(), c.ToArgb());
                            Assert.False(IsTextPixel(c));
                        }
                    }
                }
            }
        }
    }
}
