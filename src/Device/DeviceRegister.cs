namespace Milanix.Device
{
    using System;
    using System.Collections.Concurrent;

    /// <summary>
    /// Keeps device types by name, so a device is created from its type once its plug-in is known.
    /// </summary>
    public static class DeviceRegister
    {
        private static readonly ConcurrentDictionary<string, Type> deviceTypes = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// Registers a device type under a name, replacing any type registered under it before.
        /// </summary>
        public static void RegisterDevice(string name, Type type)
        {
            deviceTypes[name] = type;
        }

        /// <summary>
        /// Gets the type registered under a name, or null.
        /// </summary>
        internal static Type GetDeviceType(string name)
        {
            return deviceTypes.TryGetValue(name, out var type) ? type : null;
        }
    }
}
