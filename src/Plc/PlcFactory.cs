/*
 * Builds the IPlc for a PlcType. The simulator is loaded by name from a separate assembly, and the
 * software type gets the in-process SoftwarePlc. Every other type gets the SDK-backed TunnelPlc,
 * which is the only one handed the connection settings.
 */
namespace Milanix.Tunnel.Plc
{
    using Milanix.Device;

    public static class PlcFactory
    {
        public static IPlc Create(PlcType plcType, ConnectionConfig connectionConfig)
        {
            IPlc plc;

            switch (plcType)
            {
                case PlcType.Simulator:
                    var assemblyName = "ROV-Plc-Simulator";
                    var nameSpace = "Milanix.Tunnel.Plc.Simulator";
                    var className = string.Format("{0}.SimulativePlc", nameSpace);
                    // Nothing is registered here, and the simulator receives no connection
                    // settings.
                    plc = DeviceFactory.Create<IPlc>(assemblyName, nameSpace, className);
                    break;

                case PlcType.Sotfware:
                    plc = new SoftwarePlc();
                    DeviceRegister.RegisterDevice("ROV-Plc-Software", plc.GetType());
                    break;

                // Mitsubishi, Siemens and Mitsubishi_FX5U all end here and are registered under
                // the single name "Plc".
                default:
                    plc = new TunnelPlc(plcType, connectionConfig);
                    DeviceRegister.RegisterDevice("Plc", plc.GetType());
                    break;
            }

            return plc;
        }
    }
}
