/*
 * Tests how TextStrategyBase.MeasureString sizes text, using a derived strategy that only scales
 * the font and draws nothing. Each test measures the same word through a shared helper at a point
 * or in a rectangle. The result is then compared with a GraphicsPath built directly, with a
 * strategy using a larger scale factor, or with a thicker outline under point page units. The
 * expectations are that width and height equal the path bounds at the changed font size, plus the
 * thickness once per axis, with thickness converted from page units to pixels.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using QuaveLio.Helper.Forms.Drawing.TextEffects;
using Xunit;

namespace QuaveLio.Helper.Forms.Tests
{
    public class TextStrategyBaseTests
    {
        /// <summary>
        /// 测试用文本效果：只描边
        /// </summary>
        private class OutlineStrategy : TextStrategyBase
        {
            /// <summary>
            /// Multiplier applied by ChangeFontSize; the default 1.26 matches the factor used to
            /// build the reference path in the theory.
            /// </summary>
            private readonly float _scale;

            public OutlineStrategy(int thickness, float scale = 1.26f)
                : base(thickness)
            {
                _scale = scale;
            }

            public override float ChangeFontSize(float fontSize)
            {
                return fontSize * _scale;
            }

            /// <summary>
            /// Drawing is not exercised by these tests, so both overloads only report false.
            /// </summary>
            public override bool DrawString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Point point, StringFormat textFormat)
            {
                return false;
            }

            public override bool DrawString(Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, float fontSize, string text, Rectangle rect, StringFormat textFormat)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses font size 20, the text and the origin that the theory's reference path uses; inRect
        /// picks the rectangle overload, and a false return fails the test before the size is used.
        /// </summary>
        private static SizeF Measure(ITextStrategy strategy, Graphics g, bool inRect)
        {
            float w = 0F;
            float h = 0F;
            bool ok = inRect
                ? strategy.MeasureString(g, FontFamily.GenericSansSerif, FontStyle.Regular, 20F, "Quave", new Rectangle(5, 5, 300, 100), StringFormat.GenericDefault, ref w, ref h)
                : strategy.MeasureString(g, FontFamily.GenericSansSerif, FontStyle.Regular, 20F, "Quave", new Point(5, 5), StringFormat.GenericDefault, ref w, ref h);
            Assert.True(ok);
            return new SizeF(w, h);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MeasureString_IsPathBoundsPlusThicknessOnEachAxis(bool inRect)
        {
            using (Bitmap bmp = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bmp))
            using (GraphicsPath path = new GraphicsPath())
            {
                if (inRect)
                {
                    // 20 × 1.26 mirrors ChangeFontSize with the default scale and style 0 is
                    // Regular, so these bounds are what a zero-thickness measure should report.
                    path.AddString("Quave", FontFamily.GenericSansSerif, 0, 20F * 1.26f, new Rectangle(5, 5, 300, 100), StringFormat.GenericDefault);
                }
                else
                {
                    path.AddString("Quave", FontFamily.GenericSansSerif, 0, 20F * 1.26f, new Point(5, 5), StringFormat.GenericDefault);
                }
                RectangleF bounds = path.GetBounds();

                SizeF plain = Measure(new OutlineStrategy(0), g, inRect);
                SizeF outlined = Measure(new OutlineStrategy(2), g, inRect);

                // Precision 2 compares to two decimal places.
                Assert.Equal(bounds.Width, plain.Width, 2);
                Assert.Equal(bounds.Height, plain.Height, 2);
                // Thickness 2 is expected to add 2 to each axis, not 4, so the outline counts once
                // per dimension.
                Assert.Equal(plain.Width + 2F, outlined.Width, 2);
                Assert.Equal(plain.Height + 2F, outlined.Height, 2);
            }
        }

        [Fact]
        public void MeasureString_FollowsDerivedChangeFontSize()
        {
            using (Bitmap bmp = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                SizeF normal = Measure(new OutlineStrategy(0), g, false);
                // 2.52 is twice the default 1.26, so MeasureString should pick up the overridden
                // ChangeFontSize.
                SizeF doubled = Measure(new OutlineStrategy(0, 2.52f), g, false);

                // Checks growth past 1.8 times rather than an exact doubling.
                Assert.True(doubled.Width > normal.Width * 1.8F);
                Assert.True(doubled.Height > normal.Height * 1.8F);
            }
        }

        [Fact]
        public void MeasureString_ConvertsThicknessFromPageUnits()
        {
            using (Bitmap bmp = new Bitmap(10, 10))
            {
                // A fixed 96 dpi keeps the point-to-pixel conversion the same on any machine.
                bmp.SetResolution(96F, 96F);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // With points as the page unit, a thickness of 3 is in points rather than
                    // pixels.
                    g.PageUnit = GraphicsUnit.Point;
                    SizeF plain = Measure(new OutlineStrategy(0), g, false);
                    SizeF outlined = Measure(new OutlineStrategy(3), g, false);

                    // 3 points at 96 dpi are 4 pixels.
                    Assert.Equal(plain.Width + 4F, outlined.Width, 2);
                    Assert.Equal(plain.Height + 4F, outlined.Height, 2);
                }
            }
        }
    }
}
