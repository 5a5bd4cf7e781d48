/*
 * Declares the native entry points of tunnelPlc.dll, together with the status struct and the enums
 * that cross the boundary. tunnelPlc_open writes an integer handle into its ref argument. That
 * handle is passed to every other call except the struct comparison, and tunnelPlc_close releases
 * it. Most calls report their outcome as an RTN_RES code instead of throwing, so each result has
 * to be checked. Door, mode, conveyor and register operations are single calls that take no shared
 * managed state.
 */
using System.Runtime.InteropServices;

namespace Milanix.Tunnel.Plc
{
    static class TunnelPlcSDK
    {
        /// <summary>
        /// Every import binds to this one library name, and the runtime loads it on the first call
        /// to any of these externs.
        /// </summary>
        const string dllName = "tunnelPlc.dll";

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_open(ref int hPlc, PlcType plcType, string src);

        [DllImport(dllName)]
        public static extern void tunnelPlc_close(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_getPlcStatus(int hPlc, ref PlcStatus status);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_initialize(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_openDoor(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_closeDoor(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_readTagsSuccess(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_readTagsFailed(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_scanBarcodeSuccess(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_scanBarcodeFailed(int hPlc);
        
        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_weighingCompleted(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_setTrafficMode(int hPlc, bool isEnabled);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_setTestMode(int hPlc, bool isEnabled);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_setBarcodeMode(int hPlc, bool isEnabled);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_setWeighMode(int hPlc, bool isEnabled);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_setNonClosedMode(int hPlc, bool isEnabled);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_a_forward(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_a_stop(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_a_backOff(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_b_forward(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_b_stop(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_b_backOff(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_b_rollback(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_c_forward(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_c_stop(int hPlc);

        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_c_backOff(int hPlc);

        // 写M线圈
        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_setM(int hPlc, int mNo, bool isOn);

        // 十六进制字符串发送PLC
        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_sendCommand(int hPlc, string hexStr);

        // 比较PLC状态，如果相等返回true
        [DllImport(dllName)]
        public static extern bool tunnelPlc_comparePlcStatus(ref PlcStatus status1, ref PlcStatus status2);

        // 从PLC读取数据寄存器的值
        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_getData(int hPlc, int dNo, ref int data);

        // 设置PLC数据寄存器的值
        [DllImport(dllName)]
        public static extern RTN_RES tunnelPlc_setData(int hPlc, int dNo, int data);

        /// <summary>
        /// The struct is laid out sequentially by default. Reordering, adding or retyping fields
        /// would shift every offset the native code writes.
        /// </summary>
        public struct PlcStatus
        {
            /// <summary>
            /// The buffer holds 161 characters including the terminating null, so at most 160
            /// characters of raw status come back.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 161)]
            public string RawData;      // PLC原始返回的状态字符串，一般无需使用此数据，只存在于PlcStatus结构体中

            /// <summary>
            /// Each bool field is marshaled as a 4-byte BOOL. Changing a field to a 1-byte type
            /// would break the native layout.
            /// </summary>
            public bool AutoMode;       // 自动模式标志位，true表示自动模式，false表示维护模式
            public bool OpenDoor;       // 门打开标志位
            public bool Shield;         // 光幕遮挡标志位
            public bool ScanCodeFailed; // 扫码失败标志位
            public bool G1;             // 称重1
            public bool G2;             // 称重2
            public bool G3;             // 称重3
            public bool G4;             // 称重4
            public bool G5;             // 称重5
            public bool G6;             // 称重6
            public bool G7;             // 称重7
            public bool G8;             // 称重8

            public bool FrontDoorUp;    // 前门磁感弹起
            public bool FrontDoorDown;  // 前门磁感压下
            public bool RearDoorUp;     // 后门磁感弹起
            public bool RearDoorDown;   // 后门磁感压下
        }

        /// <summary>
        /// The explicit values must equal the native constants. The FX5U value jumps from 1 to 4,
        /// so nothing may be renumbered.
        /// </summary>
        public enum PlcType : int
        {
            Mitsubishi = 0, // 台达DVP.Mitsubishi  : 三菱PLC + SC09串口
            Siemens = 1,    // 西门子PLC，使用此值没有任何意义
            Mitsubishi_FX5U = 4, //FX5U型号 : 三菱PLC + SC05串口
        }

        public enum RTN_RES : int
        {
            RTN_OK = 0,               // 成功
            RTN_Fail = 1,             // 通用错误
            RTN_ParamError = 2,       // 函数参数错误
            RTN_NotSupported = 3,     // 不支持的功能
            RTN_SystemError = 4,      // 系统错误
            RTN_Timeout = 5,          // 通信超时
            RTN_CheckFailed = 6,      // 数据校验失败
            RTN_ParamOutOfRange = 7,  // 参数超出有效范围
            RTN_NotInitialized = 8,   // 未初始化或配置
            RTN_AlreadyExists = 9,    // 资源已存在
            RTN_ResourceError = 10,   // 资源分配失败(内存不足等)
            RTN_AccessError = 11,     // 访问权限不足
            RTN_NotImplemented = 12,  // 功能未实现
            RTN_NotAvailable = 13,	  // 资源不可用
            RTN_FileNotFound = 14,	  // 文件未找到
            RTN_ConnectionClosed = 15 // 连接已关闭
        }
    }
}
