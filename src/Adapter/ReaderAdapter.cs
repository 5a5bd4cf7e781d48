/*
 * Reader-only tunnel built on TunnelBase that reports type ReaderOnly and sets the shield
 * anti-shake count to zero.
 */
namespace Milanix.Tunnel.Adapter
{
    public class ReaderAdapter : TunnelBase
    {
        public override TunnelType TunnelType => TunnelType.ReaderOnly;

        public ReaderAdapter(TunnelConfig tunnelConfig) 
            : base(tunnelConfig)
        {
            ShieldAntiShake = 0;
        }
    }
}
