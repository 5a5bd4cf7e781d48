namespace Milanix.Tunnel.Reader
{
    using System;
    using Milanix.Device;
    using Milanix.Reader;

    /// <summary>
    /// Maps each reader brand to the plug-in assembly, namespace and class that DeviceFactory loads
    /// by name, so the core never references a vendor library directly.
    /// </summary>
    public static class ReaderFactory
    {
        public static IReader Create(ReaderType readerType, ConnectionConfig connectionConfig)
        {
            string assemblyName;
            string nameSpace;
            string className;

            // Any value not listed here, including a new enum member, throws
            // NotImplementedException rather than returning null.
            switch (readerType)
            {
                case ReaderType.Impinj:
                    assemblyName = "Impinj-All";
                    nameSpace = "Milanix.Reader.Impinjs";
                    className = string.Format("{0}.ImpinjReader", nameSpace);
                    break;

                case ReaderType.RoyalRay_R2000:
                    assemblyName = "RoyalRay-R2000";
                    nameSpace = "Milanix.Reader.RoyalRay";
                    className = string.Format("{0}.R2000Reader", nameSpace);
                    break;

                case ReaderType.Silion:
                    assemblyName = "Silion-All";
                    nameSpace = "Milanix.Reader.Silion";
                    className = string.Format("{0}.SilionReader", nameSpace);
                    break;

                case ReaderType.ThingMagic:
                    assemblyName = "ThingMagic-All";
                    nameSpace = "Milanix.Reader.ThingMagics";
                    className = string.Format("{0}.ThingMagicReader", nameSpace);
                    break;

                case ReaderType.ROV_Simulator:
                    assemblyName = "ROV-Reader-Simulator";
                    nameSpace = "Milanix.Reader.Simulator";
                    // Same "namespace.class" shape as the other cases, built with a second
                    // placeholder.
                    className = string.Format("{0}.{1}", nameSpace, "SimulativeReader");
                    break;

                case ReaderType.Zebra:
                    assemblyName = "Zebra-FX";
                    nameSpace = "Milanix.Reader.Zebra";
                    className = string.Format("{0}.FXSeriesReader", nameSpace);
                    break;

                case ReaderType.NordicID:
                    assemblyName = "NordicID-All";
                    nameSpace = "Milanix.Reader.NordicID";
                    className = string.Format("{0}.NurReader", nameSpace);
                    break;

                case ReaderType.CW:
                    assemblyName = "CW-All";
                    nameSpace = "Milanix.Reader.CW";
                    className = string.Format("{0}.CWReader", nameSpace);
                    break;

                // Other lets the caller name a plug-in: Args[0] serves as both assembly name and
                // namespace, Args[1] as the class name.
                case ReaderType.Other:
                    // Fewer than two args would make the indexing below throw, so it is rejected
                    // up front with ArgumentException.
                    if (connectionConfig.Args == null || connectionConfig.Args.Length < 2)
                    {
                        throw new ArgumentException("Args");
                    }

                    assemblyName = connectionConfig.Args[0].ToString();
                    nameSpace = connectionConfig.Args[0].ToString();
                    className = connectionConfig.Args[1].ToString();
                    break;

                default:
                    throw new NotImplementedException();
            }

            // The connection config is passed as the only constructor argument, so every reader
            // plug-in must accept a ConnectionConfig.
            return DeviceFactory.Create<IReader>(assemblyName, nameSpace, className, new object[] { connectionConfig });
        }

        /// <summary>
        /// Lets the caller choose the device name and reader type directly, skipping the brand
        /// table above.
        /// </summary>
        public static IReader Create(string name, string assemblyName, string readerTypeName, ConnectionConfig connectionConfig)
        {
            return DeviceFactory.Create<IReader>(name, assemblyName, readerTypeName, new object[] { connectionConfig });
        }
    }
}
