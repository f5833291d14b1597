/*
 * Builds a borderless demo window that holds three ButtonEx controls and draws its own caption
 * buttons. The constructor sets the window properties and adds the buttons between BeginInit and
 * EndInit. PaintControlBox is called with each caption button's bounds, state, kind and position.
 * It fills a rounded background when the button is hovered or pressed, then draws that button's
 * glyph. CreateImage makes the small bitmap shown on one of the buttons.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaveLio.Helper.Forms;
using QuaveLio.Helper.Forms.WndlessControls;

namespace Demo
{
    /// <summary>
    /// 示例窗体：标题栏部件由 FormBase 放置，控制按键由本窗体绘制
    /// </summary>
    internal class DemoForm : FormBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DemoForm()
        {
            // Pairs with EndInit at the end of the constructor; all property changes and control
            // additions happen between the two calls.
            this.BeginInit();
            // FormBase draws the whole frame itself; with no border style Mono's X11 driver keeps
            // no room for a window manager's frame either.
            this.FormBorderStyle = FormBorderStyle.None;
            this.Text = "QuaveLio.Helper.Forms";
            this.Icon = SystemIcons.Application;
            this.HelpButton = true;
            this.Size = new Size(400, 220);
            this.StartPosition = FormStartPosition.CenterScreen;

            // No Size is set, so this button keeps the ButtonEx default size.
            ButtonEx plain = new ButtonEx();
            plain.Text = "Plain";
            plain.Location = new Point(20, 50);

            ButtonEx withImage = new ButtonEx();
            withImage.Text = "Image";
            withImage.Image = CreateImage();
            // The 16x16 circle from CreateImage sits at the middle of the left edge of this 90x26
            // button.
            withImage.ImageAlign = ContentAlignment.MiddleLeft;
            withImage.Size = new Size(90, 26);
            withImage.Location = new Point(110, 50);

            ButtonEx disabled = new ButtonEx();
            disabled.Text = "Disabled";
            disabled.Enabled = false;
            disabled.Location = new Point(215, 50);

            this.Controls.Add(plain);
            this.Controls.Add(withImage);
            this.Controls.Add(disabled);
            this.EndInit();
        }

        /// <summary>
        /// 绘制控制按键：悬停与按下时的底色，再画按键的图形
        /// </summary>
        protected override void PaintControlBox(Graphics g, Rectangle bounds, ControlState state, ControlBoxStyle boxStyle, ControlBoxOrder boxOrder)
        {
            // In the Normal state only the glyph is drawn over what is already there; Hover and
            // Pressed paint a background first.
            if (state != ControlState.Normal)
            {
                // Close uses a red background and every other kind uses light gray.
                Color back = boxStyle == ControlBoxStyle.Close ? Color.FromArgb(232, 17, 35) : Color.FromArgb(200, 200, 200);
                if (state == ControlState.Pressed)
                {
                    // Pressed is the hover colour made 10% darker, so a held button looks deeper
                    // than a hovered one.
                    back = ControlPaint.Dark(back, 0.1F);
                }
                // Radius 4, with the rounded corners chosen from the button's position. Correction
                // is false because the path is filled, not stroked.
                using (GraphicsPath path = GraphicsPathHelper.CreatePath(bounds, 4, GetRoundStyle(boxOrder), false))
                using (Brush brush = new SolidBrush(back))
                {
                    g.FillPath(brush, path);
                }
            }

            // The centre uses integer division; for example, bounds at X=300 with width 46 give
            // c.X = 323. Every glyph is drawn relative to this point.
            Point c = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            using (Pen pen = new Pen(this.ForeColor))
            {
                switch (boxStyle)
                {
                    case ControlBoxStyle.Close:
                        // Close is two diagonals across an 8x8 box centred on c.
                        g.DrawLine(pen, c.X - 4, c.Y - 4, c.X + 4, c.Y + 4);
                        g.DrawLine(pen, c.X - 4, c.Y + 4, c.X + 4, c.Y - 4);
                        break;
                    case ControlBoxStyle.Maximize:
                        g.DrawRectangle(pen, c.X - 4, c.Y - 4, 8, 8);
                        break;
                    case ControlBoxStyle.Restore:
                        // Restore is a 6x6 front square moved down and left, plus a polyline
                        // tracing the visible part of a back square offset 2 px up and right.
                        g.DrawRectangle(pen, c.X - 4, c.Y - 2, 6, 6);
                        g.DrawLines(pen, new[] { new Point(c.X - 2, c.Y - 2), new Point(c.X - 2, c.Y - 4), new Point(c.X + 4, c.Y - 4), new Point(c.X + 4, c.Y + 2), new Point(c.X + 2, c.Y + 2) });
                        break;
                    case ControlBoxStyle.Minimize:
                        g.DrawLine(pen, c.X - 4, c.Y, c.X + 4, c.Y);
                        break;
                    case ControlBoxStyle.Help:
                        // Help draws a bold "?" centred in the full bounds rather than at c.
                        using (Font font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Bold))
                        using (StringFormat format = new StringFormat())
                        using (Brush brush = new SolidBrush(this.ForeColor))
                        {
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Center;
                            g.DrawString("?", font, brush, bounds, format);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 按键旁的小图片
        /// </summary>
        private static Bitmap CreateImage()
        {
            // New 32-bit bitmaps start fully transparent, so only the 14 px circle, inset 1 px and
            // anti-aliased, is visible around the image.
            Bitmap image = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillEllipse(Brushes.SteelBlue, 1, 1, 14, 14);
            }
            return image;
        }
    }
}
