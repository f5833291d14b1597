using System.ComponentModel;

namespace QuaveLio.Helper.Forms.Attributes
{
    /// <summary>
    /// 属性窗口中的分类
    /// </summary>
    public class CSharpWinCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CSharpWinCategoryAttribute()
            : base("QuaveLio")
        {
        }
    }
}
