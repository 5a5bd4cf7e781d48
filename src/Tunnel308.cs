namespace Milanix.Tunnel
{
    /// <summary>
    /// R308 的隧道机对象。
    /// </summary>
    public class Tunnel308 : Tunnel201
    {
        /// <summary>
        /// 获取隧道机的类型。
        /// </summary>
        public override TunnelType TunnelType => TunnelType.R308;

        /// <summary>
        /// 初始化 <see cref="Tunnel308"/> 类的新实例。
        /// </summary>
        /// <param name="tunnelConfig">隧道机的配置参数。</param>
        public Tunnel308(TunnelConfig tunnelConfig)
            : base(tunnelConfig)
        {
        }
    }
}
