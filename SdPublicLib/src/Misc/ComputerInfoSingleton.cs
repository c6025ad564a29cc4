/*
 * Reports the processor count from Environment, and available and total physical memory in bytes
 * from the Visual Basic ComputerInfo. Each value is queried on every access.
 */
using Microsoft.VisualBasic.Devices;
using System;

namespace ElviDex.Public.Misc {
    /// <summary>
    /// Singleton storage for computer info 
    /// </summary>
    public class ComputerInfoSingleton : IComputerInfo {
        public ComputerInfoSingleton() {
            MsVbComputerInfo = new ComputerInfo();
        }

        private ComputerInfo MsVbComputerInfo { get; }

        public int ProcessorCount => Environment.ProcessorCount;
        public ulong AvailPhysMemSize => MsVbComputerInfo.AvailablePhysicalMemory;
        public ulong TotalPhysicalMemory => MsVbComputerInfo.TotalPhysicalMemory;
    }
}
