/*
 * TunnelFactory turns a TunnelType plus connection settings into a built ITunnel. The obsolete
 * helpers fix a PLC type and a reader type, fill in a TunnelConfig and pass it on. Every path ends
 * in CreateTunnel(TunnelType, TunnelConfig), which picks the class. Device creation happens inside
 * the tunnel constructors, so a null config or a failed PLC or reader factory surfaces here as an
 * exception. The returned tunnel is not connected, so callers still call Open and then Start.
 */
namespace Milanix.Tunnel
{
    using Milanix.Device;
    using Milanix.Reader;
    using Milanix.Tunnel.Adapter;
    using Milanix.Tunnel.Plc;
    using Milanix.Tunnel.Reader;

    /// <summary>
    /// 表示 ITunnel 隧道机接口的静态工厂类。用来帮助 AP 开发者便捷的构造一个可用的隧道机实例。
    /// </summary>
    public static class TunnelFactory
    {
        /// <summary>
        /// 创建一个隧道机实例，PLC 为三菱，读写器为 Impinj 的 R420。
        /// </summary>
        /// <param name="tunnelType">隧道机的类型。</param>
        /// <param name="plcConnectionConfig">PLC 的连接参数。</param>
        /// <param name="readerAddress">读写器的 IP 地址。</param>
        /// <param name="readerConfig">读写器的参数。如果为 null，则不设置。</param>
        /// <returns>一个初始化的 Tunnel 实例。</returns>
        [System.Obsolete("Use CreateTunnel instead.")]
        public static ITunnel CreateTunnelWithMitsubishiPlc(TunnelType tunnelType, ConnectionConfig plcConnectionConfig, string readerAddress = "192.168.1.100", IReaderConfig readerConfig = null)
        {
            // The reader is reached by socket at the given address, with NetworkPort set to 0
            // here. TagIdFieldName keeps its default of "EPC".
            TunnelConfig config = new TunnelConfig()
            {
                PlcType = PlcType.Mitsubishi,
                PlcConnectionConfig = plcConnectionConfig,
                ReaderType = ReaderType.Impinj,
                ReaderConnectionConfig = new ConnectionConfig()
                {
                    ConnectionMode = ConnectionMode.Socket,
                    NetworkAddress = readerAddress,
                    NetworkPort = 0,
                },
                ReaderConfig = readerConfig,
            };
            // Any exception from device creation in the tunnel constructor passes straight to the
            // caller.
            return CreateTunnel(tunnelType, config);
        }

        /// <summary>
        /// 创建一个隧道机实例，PLC 为西门子，读写器为 Impinj 的 R420。
        /// </summary>
        /// <param name="tunnelType">隧道机的类型。</param>
        /// <param name="plcConnectionConfig">PLC 的连接参数。</param>
        /// <param name="readerAddress">读写器的 IP 地址。</param>
        /// <param name="readerConfig">读写器的参数。如果为 null，则不设置。</param>
        /// <returns>一个初始化的 Tunnel 实例。</returns>
        [System.Obsolete("Use CreateTunnel instead.")]
        public static ITunnel CreateTunnelWithSiemensPlc(TunnelType tunnelType, ConnectionConfig plcConnectionConfig, string readerAddress = "192.168.1.100", IReaderConfig readerConfig = null)
        {
            // Same as the helper above, except for the PLC type.
            TunnelConfig config = new TunnelConfig()
            {
                PlcType = PlcType.Siemens,
                PlcConnectionConfig = plcConnectionConfig,
                ReaderType = ReaderType.Impinj,
                ReaderConnectionConfig = new ConnectionConfig()
                {
                    ConnectionMode = ConnectionMode.Socket,
                    NetworkAddress = readerAddress,
                    NetworkPort = 0,
                },
                ReaderConfig = readerConfig,
            };
            return CreateTunnel(tunnelType, config);
        }

        /// <summary>
        /// 创建一个隧道机实例，PLC 为三菱，读写器为锐奇的 R2000。
        /// </summary>
        /// <param name="tunnelType">隧道机的类型。</param>
        /// <param name="plcConnectionConfig">PLC 的连接参数。</param>
        /// <param name="readerConnectionConfig">读写器的连接参数。</param>
        /// <param name="readerConfig">读写器的参数。如果为 null，则不设置。</param>
        /// <returns>一个初始化的 Tunnel 实例。</returns>
        [System.Obsolete("Use CreateTunnel instead.")]
        public static ITunnel CreateTunnelWithMitsubishiPlcAndR2000(TunnelType tunnelType, ConnectionConfig plcConnectionConfig, ConnectionConfig readerConnectionConfig, IReaderConfig readerConfig = null)
        {
            // Here the caller supplies the whole reader connection instead of an address, and the
            // reader type is fixed by this helper.
            TunnelConfig config = new TunnelConfig()
            {
                PlcType = PlcType.Mitsubishi,
                PlcConnectionConfig = plcConnectionConfig,
                ReaderType = ReaderType.RoyalRay_R2000,
                ReaderConnectionConfig = readerConnectionConfig,
                ReaderConfig = readerConfig,
            };
            return CreateTunnel(tunnelType, config);
        }

        /// <summary>
        /// 创建一个隧道机实例，PLC 为西门子，读写器为锐奇的 R2000。
        /// </summary>
        /// <param name="tunnelType">隧道机的类型。</param>
        /// <param name="plcConnectionConfig">PLC 的连接参数。</param>
        /// <param name="readerConnectionConfig">读写器的连接参数。</param>
        /// <param name="readerConfig">读写器的参数。如果为 null，则不设置。</param>
        /// <returns>一个初始化的 Tunnel 实例。</returns>
        [System.Obsolete("Use CreateTunnel instead.")]
        public static ITunnel CreateTunnelWithSiemensPlcAndR2000(TunnelType tunnelType, ConnectionConfig plcConnectionConfig, ConnectionConfig readerConnectionConfig, IReaderConfig readerConfig = null)
        {
            // Same as the previous helper, except for the PLC type.
            TunnelConfig config = new TunnelConfig()
            {
                PlcType = PlcType.Siemens,
                PlcConnectionConfig = plcConnectionConfig,
                ReaderType = ReaderType.RoyalRay_R2000,
                ReaderConnectionConfig = readerConnectionConfig,
                ReaderConfig = readerConfig,
            };
            return CreateTunnel(tunnelType, config);
        }

        /// <summary>
        /// 创建一个隧道机实例。
        /// </summary>
        /// <param name="tunnelType">隧道机的类型。</param>
        /// <param name="plcType">PLC 的类型。</param>
        /// <param name="plcConnectionConfig">PLC 的连接参数。</param>
        /// <param name="readerType">读写器的类型。</param>
        /// <param name="readerConnectionConfig">读写器的连接参数。</param>
        /// <param name="readerConfig">读写器的参数。如果为 null，则不设置。</param>
        /// <returns>一个初始化的 Tunnel 实例。</returns>
        public static ITunnel CreateTunnel(TunnelType tunnelType, PlcType plcType, ConnectionConfig plcConnectionConfig, ReaderType readerType, ConnectionConfig readerConnectionConfig, IReaderConfig readerConfig = null)
        {
            // TagIdFieldName is not a parameter, so tunnels built this way deduplicate by EPC. To
            // choose TID, use the TunnelConfig overload.
            TunnelConfig config = new TunnelConfig()
            {
                PlcType = plcType,
                PlcConnectionConfig = plcConnectionConfig,
                ReaderType = readerType,
                ReaderConnectionConfig = readerConnectionConfig,
                ReaderConfig = readerConfig,
            };
            return CreateTunnel(tunnelType, config);
        }

        /// <summary>
        /// 创建一个隧道机实例。
        /// </summary>
        /// <param name="tunnelType">隧道机的类型。</param>
        /// <param name="tunnelConfig">隧道机的配置参数。</param>
        /// <returns>一个初始化的 Tunnel 实例。</returns>
        public static ITunnel CreateTunnel(TunnelType tunnelType, TunnelConfig tunnelConfig)
        {
            // The instance's TunnelType comes from the chosen class, not from the argument. Asking
            // for R202 gives a Tunnel201 whose TunnelType is SC201, and R120, R101 or R306 give a
            // Tunnel305 that reports R305.
            ITunnel tunnel = null;
            switch (tunnelType)
            {
                // SC201 and R202 share Tunnel201 and its A, B and C section commands.
                case TunnelType.SC201:
                case TunnelType.R202:
                    {
                        tunnel = new Tunnel201(tunnelConfig);
                        break;
                    }
                // SC401, R403 and R405 share Tunnel401, which adds nothing to TunnelBase. Its
                // TunnelType is SC401, so IsTrayTypeTunnel still returns true.
                case TunnelType.SC401:
                case TunnelType.R403:
                case TunnelType.R405:
                    {
                        tunnel = new Tunnel401(tunnelConfig);
                        break;
                    }
                // R203 gets Tunnel203, which exposes only the section B commands and traffic mode.
                case TunnelType.R203:
                    {
                        tunnel = new Tunnel203(tunnelConfig);
                        break;
                    }
                // Tunnel305 reports R305, so IsHDRE returns true for all four of these types, R120
                // included.
                case TunnelType.R120:
                case TunnelType.R305:
                case TunnelType.R101:
                case TunnelType.R306:
                    {
                        tunnel = new Tunnel305(tunnelConfig);
                        break;
                    }
                // Tunnel308 inherits the Tunnel201 commands but reports R308, which
                // IsThreeSectionTunnel also accepts.
                case TunnelType.R308:
                    {
                        tunnel = new Tunnel308(tunnelConfig);
                        break;
                    }
                case TunnelType.R303:
                    {
                        tunnel = new R303Adapter(tunnelConfig);
                        break;
                    }
                case TunnelType.ReaderOnly:
                    {
                        tunnel = new ReaderAdapter(tunnelConfig);
                        break;
                    }
                case TunnelType.R1004_GPI:
                    {
                        tunnel = new Desktop1004GPI(tunnelConfig);
                        break;
                    }
                case TunnelType.R1004_PLC:
                    {
                        tunnel = new Desktop1004PLC(tunnelConfig);
                        break;
                    }
                // Any other TunnelType value throws NotImplementedException, so each new type
                // needs a case here.
                default:
                    {
                        throw new System.NotImplementedException();
                    }
            }
            // Every branch that does not throw assigns tunnel, so the result is never null.
            return tunnel;
        }
    }
}
