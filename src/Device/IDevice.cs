namespace Milanix.Device
{
    /// <summary>
    /// A device with a connection that can be opened and closed.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Gets whether the connection to the device is open.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Opens the connection to the device.
        /// </summary>
        /// <returns>true on success, otherwise false.</returns>
        bool Open();

        /// <summary>
        /// Closes the connection to the device.
        /// </summary>
        void Close();
    }
}
