namespace Milanix.Tunnel
{
    using System;

    /// <summary>
    /// 隧道机方法调用错误事件的事件数据。
    /// </summary>
    public class TunnelErrorReceivedEventArgs
    {
        /// <summary>
        /// 获取或设置错误的描述信息。
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// 获取或设置错误的异常信息（并不是所有的错误都包含异常信息）。
        /// </summary>
        public Exception Exception { get; set; }
    }
}
