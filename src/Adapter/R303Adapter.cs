using System.Threading.Tasks;
using Milanix.Device;

namespace Milanix.Tunnel.Adapter
{
    /// <summary>
    /// Drives signals through the reader's GPI and GPO ports: GPO1 signals a successful read and
    /// GPO2 a failure. Each pulse lasts GPODuration milliseconds.
    /// </summary>
    public class R303Adapter : TunnelBase
    {
        public override TunnelType TunnelType => TunnelType.R303;

        public int GPITriggerPort { get; set; } = 1;

        public int GPODuration { get; set; } = 2000;

        // Count the pulses on each port, so only the task of the latest pulse switches it off.
        private int successPulses = 0;
        private int failurePulses = 0;

        public R303Adapter(TunnelConfig tunnelConfig)
            : base(tunnelConfig)
        {
            // Shield anti-shake is turned off because this tunnel is triggered by GPI.
            ShieldAntiShake = 0;
        }

        public override bool Start()
        {
            if (!base.Start())
            {
                return false;
            }

            //添加GPI Trigger
            this.reader.SetGPITrigger(true, this.GPITriggerPort);

            return true;
        }

        public override bool Stop()
        {
            if (!base.Stop())
            {
                return false;
            }

            //取消GPI Trigger
            this.reader.SetGPITrigger(false, this.GPITriggerPort);

            return true;
        }

        public override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }

            //取消GPO Port1。
            this.reader.SetGPO(1, false);

            //取消GPO Port2。
            this.reader.SetGPO(2, false);

            return true;
        }

        public override bool ReadTagsSuccess()
        {
            if (!base.ReadTagsSuccess())
            {
                return false;
            }

            //添加GPO Port1。
            this.reader.SetGPO(1, true);
            int pulse = System.Threading.Interlocked.Increment(ref this.successPulses);

            // The pulse is turned off on a background task, so the caller does not wait; a later
            // pulse leaves that to its own task. The reader is checked again because it may have
            // been closed or disconnected during the sleep.
            Task.Run(() =>
            {
                System.Threading.Thread.Sleep(this.GPODuration);
                if (pulse == this.successPulses && this.reader != null && this.reader.IsConnected)
                {
                    //取消GPO Port1。
                    this.reader.SetGPO(1, false);
                }
            });

            return true;
        }

        public override bool ReadTagsFailed()
        {
            if (!base.ReadTagsFailed())
            {
                return false;
            }

            //添加GPO Port2。
            this.reader.SetGPO(2, true);
            int pulse = System.Threading.Interlocked.Increment(ref this.failurePulses);

            // Same pulse timing as above, on port 2.
            Task.Run(() =>
            {
                System.Threading.Thread.Sleep(this.GPODuration);
                if (pulse == this.failurePulses && this.reader != null && this.reader.IsConnected)
                {
                    //取消GPO Port2。
                    this.reader.SetGPO(2, false);
                }
            });

            return true;
        }
    }
}
