namespace Milanix.Tunnel
{
    /// <summary>
    /// 表示隧道机扩展函数的静态类。
    /// </summary>
    public static class TunnelTypeExtensions
    {
        /// <summary>
        /// 判断隧道机是否为三段式设备。
        /// </summary>
        /// <param name="tunnel"><see cref="ITunnel"/> 隧道接口的实例。</param>
        /// <returns>隧道机为三段式则返回 true，否则返回 false。</returns>
        public static bool IsThreeSectionTunnel(this ITunnel tunnel)
        {
            // These checks read the instance's TunnelType, so they depend on the class's reported
            // type, not the type passed to the factory.
            return tunnel.TunnelType == TunnelType.SC201 || tunnel.TunnelType == TunnelType.R202 || tunnel.TunnelType == TunnelType.R308;
        }
        /// <summary>
        /// 判断隧道机是否是托盘类型设备。
        /// </summary>
        /// <param name="tunnel"><see cref="ITunnel"/> 隧道接口的实例。</param>
        /// <returns>隧道机是托盘类型则返回 true，否则返回 false。</returns>
        public static bool IsTrayTypeTunnel(this ITunnel tunnel)
        {
            return tunnel.TunnelType == TunnelType.SC401 || tunnel.TunnelType == TunnelType.R403 || tunnel.TunnelType == TunnelType.R405;
        }
        /// <summary>
        /// 判断隧道机是否是三合成一类型设备。
        /// </summary>
        /// <param name="tunnel"><see cref="ITunnel"/> 隧道接口的实例。</param>
        /// <returns>隧道机是三合成一类型则返回 true，否则返回 false。</returns>
        public static bool IsHDRE(this ITunnel tunnel)
        {
            return tunnel.TunnelType == TunnelType.R305 || tunnel.TunnelType == TunnelType.R306 || tunnel.TunnelType == TunnelType.R101;
        }
        /// <summary>
        /// 判断隧道机是否是直连设备。
        /// </summary>
        /// <param name="tunnel"><see cref="ITunnel"/> 隧道接口的实例。</param>
        /// <returns>隧道机是直连设备则返回 true，否则返回 false。</returns>
        public static bool IsReaderOnlyDevice(this ITunnel tunnel)
        {
            // Used in TunnelBase.CreateDevice to force the Software PLC type, so adding a type
            // here changes how its PLC is created.
            return tunnel.TunnelType == TunnelType.R1004_GPI
                || tunnel.TunnelType == TunnelType.R303
                || tunnel.TunnelType == TunnelType.ReaderOnly;
        }
        /// <summary>
        /// 判断隧道机是否是单机设备。
        /// </summary>
        /// <param name="tunnel"><see cref="ITunnel"/> 隧道接口的实例。</param>
        /// <returns>隧道机是单机设备则返回 true，否则返回 false。</returns>
        public static bool IsDesktopDevice(this ITunnel tunnel)
        {
            // R1004_PLC is a desktop device but not reader-only, so it keeps the configured PLC
            // type.
            return tunnel.TunnelType == TunnelType.R1004_GPI
                || tunnel.TunnelType == TunnelType.R1004_PLC
                || tunnel.TunnelType == TunnelType.R303
                || tunnel.TunnelType == TunnelType.ReaderOnly;
        }
    }
}
