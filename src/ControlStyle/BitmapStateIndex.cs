namespace QuaveLio.Helper.Forms.ControlStyle
{
    /// <summary>
    /// 各状态在图片条中的帧序号
    /// </summary>
    public class BitmapStateIndex
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        public int Normal { get; set; } = 0;

        /// <summary>
        /// 鼠标悬停状态
        /// </summary>
        public int Hover { get; set; } = 1;

        /// <summary>
        /// 鼠标按下状态
        /// </summary>
        public int Pressed { get; set; } = 2;

        /// <summary>
        /// 获得焦点状态
        /// </summary>
        public int Focused { get; set; } = 3;

        /// <summary>
        /// 禁用状态
        /// </summary>
        public int Disabled { get; set; } = 4;
    }
}
