/*
 * Tunnel adapter that reuses the R303 GPI trigger and GPO pulse handling and reports type
 * R1004_GPI.
 */
namespace Milanix.Tunnel.Adapter
{
    public class Desktop1004GPI : R303Adapter
    {
        public override TunnelType TunnelType => TunnelType.R1004_GPI;

        public Desktop1004GPI(TunnelConfig tunnelConfig)
               : base(tunnelConfig)
        {
        }
    }
}
