namespace Milanix.Tunnel
{
    using System;

    /// <summary>
    /// 读写器状态发生改变时触发的事件参数。
    /// </summary>
    public class TunnelReaderStateChangedEventArgs
    {
        /// <summary>
        /// 获取或设置读写器当前的运行状态，相关的枚举是 ReaderRunningState。
        /// </summary>
        public int RunningState { get; set; }
        /// <summary>
        /// 获取或设置触发扫描动作的时间戳（一次扫描动作有同一个时间戳）。
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 获取或设置触发扫描动作的隧道机编号（一次扫描动作有同一个编号）。
        /// </summary>
        public string ScanId { get; set; }
    }
}
