namespace Milanix.Device
{
    /// <summary>
    /// How a device is reached.
    /// </summary>
    public enum ConnectionMode
    {
        Socket,
        Serial_Port,
    }

    /// <summary>
    /// The parameters of a device connection; which of them count depends on the mode.
    /// </summary>
    public class ConnectionConfig
    {
        public ConnectionMode ConnectionMode { get; set; }

        public string NetworkAddress { get; set; }

        public int NetworkPort { get; set; }

        public string SerialPortName { get; set; }

        public int BaudRate { get; set; }

        /// <summary>
        /// Extra arguments for the device; ReaderType.Other takes the plug-in's assembly and class
        /// from here.
        /// </summary>
        public object[] Args { get; set; }
    }
}
