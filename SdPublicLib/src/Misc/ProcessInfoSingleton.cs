/*
 * Exposes the current process's identity, memory sizes and CPU time through one Process handle.
 * LogMessage reads TotalProcessorTime from it to time messages.
 */
using System;
using System.Diagnostics;

namespace ElviDex.Public.Misc {
	
	/// <summary>
	/// Provider of process information using <c>System.Diagnostics</c>.
	/// </summary>
	public class ProcessInfoSingleton : IProcessInfo {

		public ProcessInfoSingleton() {
			CurrentProcess = Process.GetCurrentProcess();
		}

		private Process CurrentProcess { get; }

		public int ProcessorCount => Environment.ProcessorCount;
		public int ProcessId => CurrentProcess.Id;
		public long PrivateMemorySize64 { 
			get { 
				// Refresh discards the Process object's cached snapshot, so every read returns
				// current values instead of those from the first access.
				CurrentProcess.Refresh();
				return CurrentProcess.PrivateMemorySize64; 
			} 
		}

		public long VirtualMemorySize64 {
			get {
				CurrentProcess.Refresh();
				return CurrentProcess.VirtualMemorySize64; 
			}
		}

		public long WorkingSet64 {
			get {
				CurrentProcess.Refresh();
				return CurrentProcess.WorkingSet64; 
			}
		}

		public TimeSpan TotalProcessorTime {
			get {
				CurrentProcess.Refresh();
				return CurrentProcess.TotalProcessorTime; 
			}
		}
	}
}
