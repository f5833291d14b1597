/*
 * A list of window-less controls that stamps its owning form on every control inserted through Add
 * or Insert, so each control can invalidate that form and read its colours.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace QuaveLio.Helper.Forms.WndlessControls
{
    /// <summary>
    /// 无窗口控件集合：加入的控件属于集合的所属窗体
    /// </summary>
    public class WndlessControlCollection : Collection<WndlessControl>
    {
        /// <summary>
        /// 所属窗体
        /// </summary>
        private readonly Control _owner;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner">所属窗体</param>
        public WndlessControlCollection(Control owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// 插入控件并设置其所属窗体
        /// </summary>
        protected override void InsertItem(int index, WndlessControl item)
        {
            item.Owner = _owner;
            base.InsertItem(index, item);
        }
    }
}
