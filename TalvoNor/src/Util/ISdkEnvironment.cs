using Microsoft.Win32;
using System;

namespace ElviDex.SDK.Util
{
    /// <summary>
    /// This interface is used to watch over the Windows registry and set/get registry values.
    /// </summary>
    public interface ISdkEnvironment
    {
        /// <summary>
        /// Get a new instance of a registry monitor to watch the given key path
        /// </summary>
        /// <param name="path">Registry key path to be monitored by the returned <see cref="IRegistryMonitor"/></param>
        /// <param name="defaultKey">Default value to use in case registry key is not found</param>
        /// <returns>Instance of <see cref="IRegistryMonitor"/> implementation class</returns>
        IRegistryMonitor GetSdkRegistryKeyMonitor(string path, string defaultKey = "xxx");

        /// <summary>
        /// Set Windows registry key's value
        /// </summary>
        /// <param name="path">Registry key path</param>
        /// <param name="key">Value key</param>
        /// <param name="value">Value</param>
        /// <returns><see langword="true"/> for success; <see langword="false"/> for failure</returns>
        bool SetSdkRegistryKeyValue(string path, string key, object value);

        /// <summary>
        /// Get Windows registry key's value as type string
        /// </summary>
        /// <param name="path">Registry key path</param>
        /// <param name="key">Value key</param>
        /// <returns>String representation of the registry key value or <see langword="null"/> in case key was not found</returns>
        string GetSdkRegistryKeyValueAsString(string path, string key);

        /// <summary>
        /// Clear Windows registry key's value
        /// </summary>
        /// <param name="path">Registry key path</param>
        /// <param name="key">Value key</param>
        /// <returns><see langword="true"/> for success; <see langword="false"/> for failure</returns>
        bool ClearSdkRegistryKeyValue(string path, string key);
    }
}
