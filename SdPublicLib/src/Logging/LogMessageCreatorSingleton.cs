/*
 * Builds log messages. With a parent, it delegates to the parent's level-specific method, so the
 * new message becomes that parent's child without reporters. Any level other than Debug, Warning
 * or Error produces Info. Without a parent, it creates a root message that carries the container's
 * reporters, or null when no container is set.
 */
using ElviDex.Public.Misc;

namespace ElviDex.Public.Logging {
	public class LogMessageCreatorSingleton : ILogMessageCreator {
		public IProcessInfo ProcessInfo { private get; set; }
		public ILogMessageReporterContainer ReporterContainer { private get; set; }

		public ILogMessage Create(string creator, ILogMessage parent = null, string message = null, LogMessageLevel level = LogMessageLevel.Info) {
			string msg = message ?? "";
			if (parent != null) {
				if (level == LogMessageLevel.Debug) {
					return parent.Debug(msg, null, creator);
				} else if (level == LogMessageLevel.Warning) {
					return parent.Warning(msg, null, creator);
				} else if (level == LogMessageLevel.Error) {
					return parent.Error(msg, null, creator);
				} else {
					return parent.Info(msg, null, creator);
				}
			}
			return new LogMessage(
				ProcessInfo,
				level,
				msg,
				creator,
				parent: null,
				exception: null,
				reporters: ReporterContainer?.Reporters
			);
		}
	}
}
