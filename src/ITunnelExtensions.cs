namespace Milanix.Tunnel
{
    using System;
    using Milanix.Tunnel.Plc;
    using Milanix.Tunnel.Reader;

    /// <summary>
    /// 表示隧道机扩展函数的静态类。
    /// </summary>
    public static class ITunnelExtensions
    {
        /// <summary>
        /// 获取 Plc 中指定 M 数据点的状态。
        /// </summary>
        /// <param name="tunnel"><see cref="ITunnel"/> 隧道接口的实例。</param>
        /// <param name="plcStatus">从 Plc 获取到的原始状态。</param>
        /// <param name="mNo">数据点号。</param>
        /// <returns>
        /// 返回 Plc 中指定 M 数据点的状态，若状态无效则返回 null，若状态为 ON 则返回 true，否则返回 false。
        /// </returns>
        public static bool? GetRelayState(this ITunnel tunnel, PlcStatus plcStatus, int mNo)
        {
            // A missing status or empty raw data yields null, so callers can tell "unknown" apart
            // from an OFF relay.
            if ((plcStatus == null) || string.IsNullOrEmpty(plcStatus.RawData))
            {
                return null;
            }

            // 三菱字元、COM 以及 MC 模式
            if ((tunnel.TunnelConfig.PlcType == PlcType.Mitsubishi) || (tunnel.TunnelConfig.PlcType == PlcType.Mitsubishi_FX5U))
            {
                // An out-of-range point number is a caller error and throws, unlike a malformed
                // status, which only returns false.
                if ((mNo < 0) || (mNo >= 160))
                {
                    throw new ArgumentOutOfRangeException(nameof(mNo));
                }
                // A raw string of the wrong length is treated as OFF rather than unknown, so every
                // point reads false until a full status arrives.
                if (plcStatus.RawData.Length != 160)
                {
                    return false;
                }
                return plcStatus.RawData[mNo] == '1';
            }
            else if (tunnel.TunnelConfig.PlcType == PlcType.Siemens)
            {
                // Siemens status carries only 16 points, so valid numbers are 0 to 15.
                if ((mNo < 0) || (mNo >= 16))
                {
                    throw new ArgumentOutOfRangeException(nameof(mNo));
                }
                if (plcStatus.RawData.Length != 16)
                {
                    return false;
                }
                return plcStatus.RawData[mNo] == '1';
            }
            else
            {
                // Any other PLC type has no known layout for M points, so the state is reported as
                // unknown.
                return null;
            }
        }
    }
}
