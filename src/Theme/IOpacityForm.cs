namespace QuaveLio.Helper.Forms.Theme
{
    /// <summary>
    /// 透明度随主题改变的窗体
    /// </summary>
    public interface IOpacityForm
    {
        /// <summary>
        /// 是否允许窗体自动改变透明度
        /// </summary>
        bool CanChangeOpacity { get; }

        /// <summary>
        /// 透明度
        /// </summary>
        double Opacity { get; set; }
    }
}
