/*
 * Reads, writes and deletes the SDK's settings as registry values under the current user, and
 * hands out monitors that report when a value changes. Every path goes through KeyPath, and every
 * registry access takes RegistryMonitor's static lock, so reads by running monitors and the writes
 * here never overlap. Writes and deletes report a failure as false instead of throwing.
 */
using System;
using Microsoft.Win32;

namespace ElviDex.SDK.Util
{
    /// <summary>
    /// Keeps the SDK's settings (endpoints, refresh token) as values under
    /// HKEY_CURRENT_USER\Software\ElviDex\SDK; a non-empty path names a subkey of it.
    /// </summary>
    public class SdkEnvironmentSingleton : ISdkEnvironment
    {
        private const string SDK_REGISTRY_PATH = @"Software\ElviDex\SDK";

        /// <summary>
        /// Null and empty both give the base key, while a path such as "Env" gives
        /// Software\ElviDex\SDK\Env.
        /// </summary>
        private static string KeyPath(string path)
        {
            return string.IsNullOrEmpty(path) ? SDK_REGISTRY_PATH : SDK_REGISTRY_PATH + @"\" + path;
        }

        /// <inheritdoc />
        public IRegistryMonitor GetSdkRegistryKeyMonitor(string path, string defaultKey = "xxx")
        {
            // Callers only subscribe, so the monitor comes started.
            var monitor = new RegistryMonitor(KeyPath(path), defaultKey);
            monitor.Start();
            return monitor;
        }

        /// <inheritdoc />
        public bool SetSdkRegistryKeyValue(string path, string key, object value)
        {
            try
            {
                // CreateSubKey opens the key or creates it along with any missing parents, so the
                // first write to a new path still succeeds.
                lock (RegistryMonitor.RegistryLock)
                    using (var registryKey = Registry.CurrentUser.CreateSubKey(KeyPath(path)))
                        registryKey.SetValue(key, value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <inheritdoc />
        public string GetSdkRegistryKeyValueAsString(string path, string key)
        {
            return RegistryMonitor.ReadValue(KeyPath(path), key);
        }

        /// <inheritdoc />
        public bool ClearSdkRegistryKeyValue(string path, string key)
        {
            try
            {
                // OpenSubKey returns null for a key that does not exist, which counts as cleared,
                // and passing false to DeleteValue means a missing value does not throw either.
                lock (RegistryMonitor.RegistryLock)
                    using (var registryKey = Registry.CurrentUser.OpenSubKey(KeyPath(path), true))
                        registryKey?.DeleteValue(key, false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
