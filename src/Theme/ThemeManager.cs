/*
 * Keeps one process-wide opacity value. Setting it stores the value and pushes it to each open
 * form that implements IOpacityForm and allows changes.
 */
using System.Windows.Forms;

namespace QuaveLio.Helper.Forms.Theme
{
    /// <summary>
    /// 主题管理
    /// </summary>
    public static class ThemeManager
    {
        /// <summary>
        /// 窗体透明度
        /// </summary>
        private static double _opacity = 1.0;

        /// <summary>
        /// 窗体透明度：设置时应用到所有允许改变透明度的已打开窗体
        /// </summary>
        public static double Opacity
        {
            get
            {
                return _opacity;
            }
            set
            {
                _opacity = value;
                // Only forms open at this moment are updated; a form opened later gets nothing
                // from this setter.
                foreach (Form form in Application.OpenForms)
                {
                    IOpacityForm opacityForm = form as IOpacityForm;
                    // Forms without the interface, or with CanChangeOpacity false, keep their own
                    // opacity.
                    if (opacityForm != null && opacityForm.CanChangeOpacity)
                    {
                        opacityForm.Opacity = value;
                    }
                }
            }
        }
    }
}
