using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace ElviDex.SDK.Util
{
    /// <summary>
    /// Watches one value of a key under HKEY_CURRENT_USER. Change notifications of the Windows
    /// registry API are not available everywhere, so the value is read again every half second;
    /// a change (set, changed or removed) raises <see cref="RegChanged"/> on the timer's thread.
    /// </summary>
    internal class RegistryMonitor : IRegistryMonitor
    {
        private const int PollMilliseconds = 500;

        /// <summary>Mono's registry is not safe for keys opened from several threads at once: every access takes this lock.</summary>
        internal static readonly object RegistryLock = new object();

        private readonly string keyPath;
        private readonly string valueName;
        private readonly object sync = new object();
        private Timer timer;
        private string lastValue;

        public RegistryMonitor(string keyPath, string valueName)
        {
            this.keyPath = keyPath;
            this.valueName = valueName;
        }

        public event EventHandler RegChanged;

        public event ErrorEventHandler Error;

        public RegChangeNotifyFilter RegChangeNotifyFilter { get; set; } = RegChangeNotifyFilter.Key | RegChangeNotifyFilter.Value;

        public bool IsMonitoring
        {
            get { lock (sync) return timer != null; }
        }

        internal static string ReadValue(string keyPath, string valueName)
        {
            lock (RegistryLock)
                using (var key = Registry.CurrentUser.OpenSubKey(keyPath))
                    return key?.GetValue(valueName)?.ToString();
        }

        public void Start()
        {
            lock (sync)
            {
                if (timer != null)
                    return;
                lastValue = ReadValue(keyPath, valueName);
                timer = new Timer(Poll, null, PollMilliseconds, Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Poll(object state)
        {
            try
            {
                var value = ReadValue(keyPath, valueName);
                if (value != lastValue)
                {
                    lastValue = value;
                    RegChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception e)
            {
                Error?.Invoke(this, new ErrorEventArgs(e));
            }
            lock (sync)
                timer?.Change(PollMilliseconds, Timeout.Infinite);
        }
    }
}
