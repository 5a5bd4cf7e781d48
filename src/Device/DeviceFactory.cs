namespace Milanix.Device
{
    using System;
    using System.IO;
    using System.Reflection;
    using Milanix.Log;

    /// <summary>
    /// Creates devices by name, loading the plug-in assembly that holds the type the first time.
    /// </summary>
    public static class DeviceFactory
    {
        /// <summary>
        /// Creates the device registered under <paramref name="name"/>; if none is, loads
        /// <paramref name="assemblyName"/>.dll from the application's folder, finds
        /// <paramref name="typeName"/> and registers it under the name.
        /// </summary>
        /// <returns>The new device, or null when the type cannot be had or is not a <typeparamref name="T"/>.</returns>
        public static T Create<T>(string name, string assemblyName, string typeName, params object[] args) where T : class
        {
            var type = DeviceRegister.GetDeviceType(name);
            if (type == null)
            {
                var path = Path.Combine(AppContext.BaseDirectory, assemblyName + ".dll");
                if (!File.Exists(path))
                {
                    LogHelper.Info($"Device assembly not found: {path}");
                    return null;
                }

                type = Assembly.LoadFrom(path).GetType(typeName);
                if (type == null)
                {
                    LogHelper.Info($"Device type {typeName} not found in {path}");
                    return null;
                }
                DeviceRegister.RegisterDevice(name, type);
            }

            if (!typeof(T).IsAssignableFrom(type))
            {
                LogHelper.Info($"Device type {type.FullName} is not a {typeof(T).Name}");
                return null;
            }
            return (T)Activator.CreateInstance(type, args);
        }
    }
}
