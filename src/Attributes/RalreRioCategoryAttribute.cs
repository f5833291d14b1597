using System.ComponentModel;

namespace QuaveLio.Helper.Forms.Attributes
{
    /// <summary>
    /// 属性窗口中的分类
    /// </summary>
    public class RalreRioCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RalreRioCategoryAttribute()
            : base("QuaveLio")
        {
        }
    }
}
