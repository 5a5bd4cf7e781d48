namespace Milanix.Tunnel
{
    using Milanix.Device;
    using Milanix.Reader;
    using Milanix.Tunnel.Plc;
    using Milanix.Tunnel.Reader;

    /// <summary>
    /// 表示隧道机的配置参数。
    /// </summary>
    public class TunnelConfig
    {
        /// <summary>
        /// 获取或设置 PLC 的类型。
        /// </summary>
        public PlcType PlcType { get; set; }
        /// <summary>
        /// 获取或设置 PLC 的连接参数。
        /// </summary>
        public ConnectionConfig PlcConnectionConfig { get; set; }
        /// <summary>
        /// 获取或设置 Reader 的类型。
        /// </summary>
        public ReaderType ReaderType { get; set; }
        /// <summary>
        /// 获取或设置 Reader 的连接参数。
        /// </summary>
        public ConnectionConfig ReaderConnectionConfig { get; set; }
        /// <summary>
        /// 获取或设置 Reader 的读写器参数。
        /// </summary>
        public IReaderConfig ReaderConfig { get; set; }
        /// <summary>
        /// 获取或设置传入数据中标签识别的字段名称，可以是 EPC 或者 TID。
        /// </summary>
        public string TagIdFieldName { get; set; } = "EPC";
    }
}
