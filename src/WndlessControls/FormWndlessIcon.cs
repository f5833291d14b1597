/*
 * A title-bar icon that answers hit tests with HTSYSMENU and draws its Icon scaled to fill its
 * bounds; it draws nothing while Icon is null.
 */
using System.Drawing;
using QuaveLio.Helper.Win32;

namespace QuaveLio.Helper.Forms.WndlessControls
{
    /// <summary>
    /// 标题栏图标
    /// </summary>
    public class FormWndlessIcon : WndlessControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormWndlessIcon()
        {
            // This replaces the HTCLIENT default, so a hit on the icon reports the system menu
            // area.
            this.HitTestCode = HitTestValues.HTSYSMENU;
        }

        /// <summary>
        /// 图标
        /// </summary>
        public Icon Icon { get; set; }

        /// <summary>
        /// 把图标缩放绘制到区域中
        /// </summary>
        protected internal override void OnPaint(Graphics g)
        {
            if (this.Icon != null)
            {
                g.DrawIcon(this.Icon, this.Bounds);
            }
        }
    }
}
