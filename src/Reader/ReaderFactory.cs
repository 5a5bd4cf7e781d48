/*
 * Creates IReader instances by having DeviceFactory load a reader class by name. Each known
 * ReaderType maps to an assembly name, a namespace and a class name built as
 * "namespace.ClassName". The connection config is passed as the only constructor argument.
 * ReaderType.Other takes these names from connectionConfig.Args instead, and the second overload
 * lets the caller supply them directly.
 */
namespace Milanix.Tunnel.Reader
{
    using System;
    using Milanix.Device;
    using Milanix.Reader;

    public static class ReaderFactory
    {
        public static IReader Create(ReaderType readerType, ConnectionConfig connectionConfig)
        {
            string assemblyName;
            string nameSpace;
            string className;

            switch (readerType)
            {
                case ReaderType.Impinj:
                    // The assembly names come from ReaderNames constants, while the namespaces and
                    // class names are fixed strings here.
                    assemblyName = ReaderNames.Impinj_All;
                    nameSpace = "Milanix.Reader.Impinjs";
                    className = string.Format("{0}.ImpinjReader", nameSpace);
                    break;

                case ReaderType.RoyalRay_R2000:
                    assemblyName = ReaderNames.RoyalRay_R2000_All;
                    nameSpace = "Milanix.Reader.RoyalRay";
                    className = string.Format("{0}.R2000Reader", nameSpace);
                    break;

                case ReaderType.Silion:
                    assemblyName = ReaderNames.Silion_All;
                    nameSpace = "Milanix.Reader.Silion";
                    className = string.Format("{0}.SilionReader", nameSpace);
                    break;

                case ReaderType.ThingMagic:
                    assemblyName = ReaderNames.ThingMagic_All;
                    nameSpace = "Milanix.Reader.ThingMagics";
                    className = string.Format("{0}.ThingMagicReader", nameSpace);
                    break;

                case ReaderType.ROV_Simulator:
                    assemblyName = ReaderNames.ROV_Reader_Simulator;
                    nameSpace = "Milanix.Reader.Simulator";
                    className = string.Format("{0}.SimulativeReader", nameSpace);
                    break;

                case ReaderType.Zebra:
                    assemblyName = ReaderNames.Zebra_FX;
                    nameSpace = "Milanix.Reader.Zebra";
                    className = string.Format("{0}.FXSeriesReader", nameSpace);
                    break;

                case ReaderType.NordicID:
                    assemblyName = ReaderNames.NordicID;
                    nameSpace = "Milanix.Reader.NordicID";
                    className = string.Format("{0}.NurReader", nameSpace);
                    break;

                case ReaderType.CW:
                    assemblyName = ReaderNames.CW;
                    nameSpace = "Milanix.Reader.CW";
                    className = string.Format("{0}.CWReader", nameSpace);
                    break;

                case ReaderType.Other:
                    // Other needs at least two Args, and fewer, or null Args, throws
                    // ArgumentException. Args[0] is used as both the assembly name and the
                    // namespace. Args[1] is taken whole as the class name, without the namespace
                    // prefix the other branches add. For example, Args {"X.Readers",
                    // "X.Readers.MyReader"} loads X.Readers.MyReader from assembly X.Readers.
                    if (connectionConfig.Args == null || connectionConfig.Args.Length < 2)
                    {
                        throw new ArgumentException("Args");
                    }

                    assemblyName = connectionConfig.Args[0].ToString();
                    nameSpace = connectionConfig.Args[0].ToString();
                    className = connectionConfig.Args[1].ToString();
                    break;

                // Any ReaderType without a case here throws NotImplementedException, so a new
                // reader type needs its own branch.
                default:
                    throw new NotImplementedException();
            }

            return DeviceFactory.Create<IReader>(assemblyName, nameSpace, className, new object[] { connectionConfig });
        }

        /// <summary>
        /// Passes the caller's strings to DeviceFactory unchecked. name fills the slot the other
        /// overload uses for the assembly name, assemblyName fills the namespace slot, and
        /// readerTypeName fills the class slot.
        /// </summary>
        public static IReader Create(string name, string assemblyName, string readerTypeName, ConnectionConfig connectionConfig)
        {
            return DeviceFactory.Create<IReader>(name, assemblyName, readerTypeName, new object[] { connectionConfig });
        }
    }
}
