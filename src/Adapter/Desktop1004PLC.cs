/*
 * Tunnel that adds nothing to TunnelBase except reporting its type as R1004_PLC.
 */
namespace Milanix.Tunnel.Adapter
{
    public class Desktop1004PLC : TunnelBase
    {
        public override TunnelType TunnelType => TunnelType.R1004_PLC;

        public Desktop1004PLC(TunnelConfig tunnelConfig)
               : base(tunnelConfig)
        {
        }
    }
}
