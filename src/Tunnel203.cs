namespace Milanix.Tunnel
{
    using Milanix.Log;

    /// <summary>
    /// SC203/R203 的隧道机对象。
    /// </summary>
    public class Tunnel203 : TunnelBase
    {
        /// <summary>
        /// The reported type is R203 even though the class also serves SC203; the factory creates
        /// this class only for R203.
        /// </summary>
        public override TunnelType TunnelType => TunnelType.R203;

        /// <summary>
        /// 初始化 Tunnel203 对象。
        /// </summary>
        /// <param name="tunnelConfig">隧道机配置参数。</param>
        public Tunnel203(TunnelConfig tunnelConfig)
            : base(tunnelConfig)
        {
        }

        /// <summary>
        /// 设置自动化触发模式。
        /// </summary>
        /// <param name="isEnabled">是否设为自动化触发模式。</param>
        /// <returns>设置成功则返回 true，否则返回 false。</returns>
        public bool SetTrafficMode(bool isEnabled)
        {
            return plc.SetTrafficMode(isEnabled);
        }

        /// <summary>
        /// 二段顺走。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool B_Forward()
        {
            if (!plc.B_Forward())
            {
                LogHelper.Info($"B_Forward failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 二段不顺走，或停止输送带的运行。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool B_Stop()
        {
            if (!plc.B_Stop())
            {
                LogHelper.Info($"B_Stop failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 二段向前后退。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool B_BackOff()
        {
            if (!plc.B_BackOff())
            {
                LogHelper.Info($"B_BackOff failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 二段向后退回。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool B_Rollback()
        {
            if (!plc.B_Rollback())
            {
                LogHelper.Info($"B_Rollback failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }
    }
}
