/*
 * Tunnel201 adds conveyor and mode commands on top of TunnelBase for machines built as three
 * sections, named A, B and C here. Each method forwards to the PLC method of the same name on the
 * shared plc field. When that call returns false, the method logs the PLC's last error at Info
 * level and returns false; otherwise it returns true. The class keeps no state of its own. The
 * factory creates it for both SC201 and R202, and its TunnelType is SC201 whichever of the two was
 * requested; Tunnel308 inherits every command.
 */
namespace Milanix.Tunnel
{
    using Milanix.Log;

    /// <summary>
    /// SC201/R202 的隧道机对象。
    /// </summary>
    public class Tunnel201 : TunnelBase
    {
        /// <summary>
        /// 获取隧道机的类型。
        /// </summary>
        public override TunnelType TunnelType => TunnelType.SC201;

        /// <summary>
        /// 初始化 <see cref="Tunnel201"/> 类的新实例。
        /// </summary>
        /// <param name="tunnelConfig">隧道机的配置参数。</param>
        public Tunnel201(TunnelConfig tunnelConfig)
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
            // The mode is held only by the PLC and this object keeps no copy of it, so calling
            // twice with the same value simply repeats the PLC request.
            if (!plc.SetTrafficMode(isEnabled))
            {
                // GetLastError is read straight after the failing call. Failures are only logged
                // and turned into false, so callers must check the returned bool.
                LogHelper.Info($"SetTrafficMode failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置测试模式。
        /// </summary>
        /// <param name="isEnabled">是否启用测试模式。</param>
        /// <returns>设置成功则返回 true，否则返回 false。</returns>
        public bool SetTestMode(bool isEnabled)
        {
            // Test mode follows the same pattern: no rollback or retry is attempted here, and a
            // false result is only logged.
            if (!plc.SetTestMode(isEnabled))
            {
                LogHelper.Info($"SetTestMode failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 一段顺走。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool A_Forward()
        {
            // Section A has Forward, Stop and BackOff but no Rollback, unlike section B.
            if (!plc.A_Forward())
            {
                LogHelper.Info($"A_Forward failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 一段不顺走，或停止输送带的运行。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool A_Stop()
        {
            // Stop is the command shown here for halting a section after Forward or BackOff. These
            // commands neither check nor wait for the conveyor state.
            if (!plc.A_Stop())
            {
                LogHelper.Info($"A_Stop failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 一段向前后退。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool A_BackOff()
        {
            // BackOff and Rollback are separate PLC commands, and Rollback exists only for section
            // B. This class does nothing to relate them beyond forwarding each one.
            if (!plc.A_BackOff())
            {
                LogHelper.Info($"A_BackOff failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 二段顺走。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool B_Forward()
        {
            // Section B carries the same four commands as Tunnel203, which forwards them to the
            // PLC in the same way.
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

        /// <summary>
        /// 左道顺走。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool C_Forward()
        {
            // Section C mirrors section A: it has Forward, Stop and BackOff, without Rollback.
            if (!plc.C_Forward())
            {
                LogHelper.Info($"C_Forward failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 左道不顺走，或停止输送带的运行。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool C_Stop()
        {
            if (!plc.C_Stop())
            {
                LogHelper.Info($"C_Stop failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 左道向前后退。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool C_BackOff()
        {
            if (!plc.C_BackOff())
            {
                LogHelper.Info($"C_BackOff failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }
    }
}
