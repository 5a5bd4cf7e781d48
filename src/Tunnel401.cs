namespace Milanix.Tunnel
{
    /// <summary>
    /// SC401 的隧道机对象。
    /// </summary>
    public class Tunnel401 : TunnelBase
    {
        /// <summary>
        /// 获取隧道机的类型。
        /// </summary>
        public override TunnelType TunnelType => TunnelType.SC401;

        /// <summary>
        /// 初始化 <see cref="Tunnel401"/> 类的新实例。
        /// </summary>
        /// <param name="tunnelConfig">隧道机的配置参数。</param>
        public Tunnel401(TunnelConfig tunnelConfig)
            : base(tunnelConfig)
        {
        }
    }
}
