namespace Milanix.Tunnel
{
    using System;
    using System.Collections.Generic;
    using Milanix.Device;
    using Milanix.Reader;
    using Milanix.Tunnel.Plc;

    /// <summary>
    /// Shared interface for every tunnel type. The adapters differ in how they signal results,
    /// through PLC calls or through reader GPO ports.
    /// </summary>
    public interface ITunnel
    {
        /// <summary>
        /// 获取隧道内的设备清单。
        /// </summary>
        Dictionary<string, List<IDevice>> Devices { get; }

        /// <summary>
        /// 获取隧道配置。
        /// </summary>
        TunnelConfig TunnelConfig { get; }

        /// <summary>
        /// 获取隧道的类型。
        /// </summary>
        TunnelType TunnelType { get; }

        /// <summary>
        /// 获取隧道是否已经开启。
        /// </summary>
        bool IsStarted { get; }

        /// <summary>
        /// 获取Reader对象。
        /// </summary>
        IReader Reader { get; }

        /// <summary>
        /// 获取Plc对象。
        /// </summary>
        IPlc Plc { get; }

        /// <summary>
        /// 获取或者设置是否在Tags上报后自动重启Reader，Tags上报之后Reader会自动关闭，需要再次开启操作。
        /// </summary>
        [Obsolete("Use AutoControlReader instead.")]
        bool AutoStartReader { get; set; }

        /// <summary>
        /// 获取或者设置是否在Tags上报后自动重启Reader，Tags上报之后Reader会自动关闭，需要再次开启操作。
        /// </summary>
        bool AutoControlReader { get; set; }

        /// <summary>
        /// 当Shield信号出现抖动时，可能会连续触发多地Tags上报。
        /// 连续重复的Tags不会被上报，除非间隔时间大于设置的防抖间隔。
        /// 只有Shield信号输入时，才会有防抖过滤功能。
        /// 防抖单位脉冲数。
        /// 设置为0表示不启用防抖功能。
        /// </summary>
        int ShieldAntiShake { get; set; }

        /// <summary>
        /// Tags收到事件。
        /// </summary>
        event TunnelTagsReportedEventHandler TagsReported;

        /// <summary>
        /// Reader连接状态改变事件。
        /// </summary>
        event TunnelReaderStateChangedEventHandler ReaderStateChanged;

        /// <summary>
        /// Plc连接状态改变事件。
        /// </summary>
        event TunnelPlcStateChangedEventHandler PlcStateChanged;

        /// <summary>
        /// 错误发送事件。
        /// </summary>
        event TunnelErrorReceivedEventHandler ErrorReceived;

        /// <summary>
        /// 打开隧道。
        /// </summary>
        /// <returns>返回打开结果。</returns>
        bool Open();

        /// <summary>
        /// 关闭隧道。
        /// </summary>
        void Close();

        /// <summary>
        /// 启动隧道运行。
        /// </summary>
        bool Start();

        /// <summary>
        /// 停止隧道运行。
        /// </summary>
        bool Stop();

        /// <summary>
        /// 初始化隧道设备。
        /// </summary>
        bool Initialize();

        /// <summary>
        /// 获取Plc状态。
        /// </summary>
        /// <returns>Plc状态对象。通常包含标签通过状态，秤合格状态等信息。</returns>
        PlcStatus GetPlcStatus();

        /// <summary>
        /// 开启Reader。
        /// </summary>
        bool StartReader();

        /// <summary>
        /// 关闭Reader。
        /// </summary>
        bool StopReader();

        /// <summary>
        /// 设置Reader配置。
        /// </summary>
        /// <param name="readerConfig">Reader配置。</param>
        /// <returns>设置成功返回true，否则返回false。</returns>
        bool SetReader(IReaderConfig readerConfig);

        /// <summary>
        /// 使用Json字符串设置Reader参数。
        /// </summary>
        /// <param name="jsonConfig">Json配置字符串。</param>
        /// <returns>设置成功返回true，否则返回false。</returns>
        bool SetReader(string jsonConfig);

        /// <summary>
        /// 打开门口。
        /// </summary>
        bool OpenDoor();

        /// <summary>
        /// 关闭门口。
        /// </summary>
        bool CloseDoor();

        /// <summary>
        /// RFID读取成功。
        /// </summary>
        bool ReadTagsSuccess();

        /// <summary>
        /// RFID读取失败。
        /// </summary>
        bool ReadTagsFailed();

        /// <summary>
        /// 扫描条形码成功。
        /// </summary>
        bool ScanBarcodeSuccess();

        /// <summary>
        /// 称重完成。
        /// </summary>
        bool WeighingCompleted();

        /// <summary>
        /// 设置扫码模式。
        /// </summary>
        /// <param name="isEnabled">true则扫码，false则不扫码。</param>
        bool SetBarcodeMode(bool isEnabled);

        /// <summary>
        /// 设置称重模式。
        /// </summary>
        /// <param name="isEnabled">true则称重，false则不称重。</param>
        bool SetWeighMode(bool isEnabled);

        /// <summary>
        /// 设置非关门模式。
        /// </summary>
        /// <param name="isEnabled">true则为非关门模式，false为正常关门模式。</param>
        bool SetNonClosedMode(bool isEnabled);

        /// <summary>
        /// 给隧道内的Plc发送十六进制的指令。
        /// </summary>
        /// <param name="hexString">十六进制指令字符串，不带0x前缀。</param>
        bool SendCommand(string hexString);

        /// <summary>
        /// 设置隧道内Plc的M值。仅用于三菱A6PLC。
        /// </summary>
        /// <param name="mNo">M值。</param>
        /// <param name="isOn">true打开M开关。false则关闭M开关。</param>
        bool SetM(int mNo, bool isOn);

        /// <summary>
        /// 清除Tag上报缓存数据。在Ready上报之前调用方法可以保证数据清除完整。
        /// </summary>
        void PurgeTags();
    }

    public delegate void TunnelErrorReceivedEventHandler(ITunnel tunnel, TunnelErrorReceivedEventArgs e);

    public delegate void TunnelPlcStateChangedEventHandler(ITunnel tunnel, TunnelPlcStateChangedEventArgs e);

    public delegate void TunnelReaderStateChangedEventHandler(ITunnel tunnel, TunnelReaderStateChangedEventArgs e);

    public delegate void TunnelTagsReportedEventHandler(ITunnel tunnel, TunnelTagsReportedEventArgs e);

    /// <summary>
    /// The adapters in these files report ReaderOnly, R303, R1004_GPI and R1004_PLC.
    /// </summary>
    public enum TunnelType 
    { 
        SC201, 
        SC401,
        R202,
        R203, 
        R120, 
        R305, 
        R308, 
        R303, 
        ReaderOnly,
        R101,
        R306,
        R1004_GPI,
        R1004_PLC,
        R403,
        R405,
    }
}
