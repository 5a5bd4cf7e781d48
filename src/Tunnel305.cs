namespace Milanix.Tunnel
{
    /// <summary>
    /// R305/R306/R101 的隧道机对象。
    /// </summary>
    public class Tunnel305 : TunnelBase
    {
        /// <summary>
        /// 获取隧道机的类型。
        /// </summary>
        public override TunnelType TunnelType => TunnelType.R305;

        /// <summary>
        /// 初始化 <see cref="Tunnel305"/> 类的新实例。
        /// </summary>
        /// <param name="tunnelConfig">隧道机的配置参数。</param>
        public Tunnel305(TunnelConfig tunnelConfig)
            : base(tunnelConfig)
        {
        }
    }
}
