namespace Milanix.Tunnel
{
    using System;
    using Milanix.Tunnel.Plc;

    /// <summary>
    /// PLC 的连接状态发生改变时触发的事件参数。
    /// </summary>
    public class TunnelPlcStateChangedEventArgs
    {
        /// <summary>
        /// 获取或设置一个对象，表示查询到的隧道机 PLC 连接状态（入口：3）以及隧道机状态。
        /// </summary>
        public PlcStatus PlcStatus { get; set; }
        /// <summary>
        /// 获取或设置隧道机的 PLC 连接状态被读取的时间戳。
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
