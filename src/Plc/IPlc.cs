namespace Milanix.Tunnel.Plc
{
    using Milanix.Device;

    /// <summary>
    /// The PLC side of a tunnel. The mode and conveyor commands return true or false, and
    /// GetLastError gives the failure detail.
    /// </summary>
    public interface IPlc : IDevice
    {
        /// <summary>
        /// 初始化Plc。
        /// </summary>
        bool Initialize();

        /// <summary>
        /// 获取Plc的状态。
        /// </summary>
        /// <returns>Plc的状态对象。若获取不到则返回null。</returns>
        PlcStatus GetStatus();

        /// <summary>
        /// 条码扫描成功。
        /// </summary>
        bool ScanBarcodeSuccess();

        /// <summary>
        /// 称重完成。
        /// </summary>
        bool WeighingCompleted();

        /// <summary>
        /// Tags上报成功。
        /// </summary>
        bool ReadTagsSuccess();

        /// <summary>
        /// Tags上报失败。
        /// </summary>
        bool ReadTagsFailed();

        /// <summary>
        /// 打开门。
        /// </summary>
        bool OpenDoor();

        /// <summary>
        /// 关闭门。
        /// </summary>
        bool CloseDoor();

        /// <summary>
        /// 设置输送模式。Plc会自动运行和停止输送带。
        /// </summary>
        /// <param name="isEnabled">true则进入输送模式，false则退出输送模式</param>
        bool SetTrafficMode(bool isEnabled);

        /// <summary>
        /// 设置测试模式，测试模式下Plc会忽略Tags上报失败事件，并且会输送包裹。Tags上报成功则跳灯，失败则不跳灯。
        /// </summary>
        /// <param name="isEnabled">true则进入测试模式，false则退出测试模式。</param>
        bool SetTestMode(bool isEnabled);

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
        /// A段前转。
        /// </summary>
        bool A_Forward();

        /// <summary>
        /// A段停转。
        /// </summary>
        bool A_Stop();

        /// <summary>
        /// A段后退。
        /// </summary>
        bool A_BackOff();

        /// <summary>
        /// B段前转。
        /// </summary>
        bool B_Forward();

        /// <summary>
        /// B段停转。
        /// </summary>
        bool B_Stop();

        /// <summary>
        /// B段后退。
        /// </summary>
        bool B_BackOff();

        /// <summary>
        /// B段返滚。
        /// </summary>
        bool B_Rollback();

        /// <summary>
        /// C段前转。
        /// </summary>
        bool C_Forward();

        /// <summary>
        /// C段停转。
        /// </summary>
        bool C_Stop();

        /// <summary>
        /// C段后退。
        /// </summary>
        bool C_BackOff();

        /// <summary>
        /// 给隧道内的Plc发送十六进制的指令。
        /// </summary>
        /// <param name="hexString">十六进制指令字符串，不带0x前缀。</param>
        bool Send(string hexString);

        /// <summary>
        /// 设置隧道内Plc的M值。仅用于三菱A6PLC。
        /// </summary>
        /// <param name="mNo">M值。</param>
        /// <param name="isOn">true打开M开关。false则关闭M开关。</param>
        bool SetM(int mNo, bool isOn);

        /// <summary>
        /// 设置Plc的Data寄存器。
        /// </summary>
        /// <param name="dNo">Data寄存器地址。</param>
        /// <param name="data">Data寄存器数值。</param>
        bool SetD(int dNo, int data);

        /// <summary>
        /// 获取Plc的Data寄存器。
        /// </summary>
        /// <param name="dNo">Data寄存器地址。</param>
        /// <param name="data">Data寄存器数值。</param>
        bool GetD(int dNo, ref int data);

        /// <summary>
        /// 获取最后一次错误，没有错误时返回null。
        /// </summary>
        object GetLastError();
    }

    /// <summary>
    /// The factory handles Simulator and Sotfware itself and passes every other member to the
    /// native SDK, cast to the SDK's own enum, so the order of the members must stay as it is.
    /// </summary>
    public enum PlcType 
    { 
        /// <summary>
        /// 三菱QC24N的串口协议
        /// </summary>
        Mitsubishi,

        /// <summary>
        /// 西门子网口协议
        /// </summary>
        Siemens,

        /// <summary>
        /// 模拟Plc
        /// </summary>
        Simulator,

        /// <summary>
        /// 软件Plc
        /// </summary>
        Sotfware,

        /// <summary>
        /// 三菱FX-5U以太网协议
        /// </summary>
        Mitsubishi_FX5U
    }
}
