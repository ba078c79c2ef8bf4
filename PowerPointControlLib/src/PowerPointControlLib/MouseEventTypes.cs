namespace PowerPointControlLib
{
    public static class MouseEventTypes
    {
        /// <summary>
        /// 光标事件
        /// </summary>
        public const int Move = 0x0001;
        /// <summary>
        /// 鼠标左键按下消息。
        /// </summary>
        public const int LeftDown = 0x0002;
        /// <summary>
        /// 鼠标左键抬起消息。
        /// </summary>
        public const int LeftUp = 0x0004;
        /// <summary>
        /// 鼠标右键按下消息。
        /// </summary>
        public const int RigthDown = 0x0008;
        /// <summary>
        /// 鼠标右键抬起消息。
        /// </summary>
        public const int RigthUp = 0x0010;
        /// <summary>
        /// 鼠标中键按下消息。
        /// </summary>
        public const int MiddleDown = 0x0020;
        /// <summary>
        /// 鼠标中间抬起消息。
        /// </summary>
        public const int MiddleUp = 0x0040;
        /// <summary>
        /// 使用绝对坐标
        /// </summary>
        public const int	Absolute =  0x8000    ;
    }
}
