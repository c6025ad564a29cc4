using System;
using System.Collections.Generic;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Logging
{
    /// <summary>
    /// Severity levels in ascending order.
    /// </summary>
    public enum LogMessageLevel
    {
        /// <summary>
        /// The order is the ranking, so a new level goes where its severity places it, not at the
        /// end.
        /// </summary>
        Debug,
        Info,
        Warning,
        Error
    }

    public enum LogMessageTarget
    {
        Both
    }

    public interface ILogMessageCreatorBase
    {
        ILogMessage Error(string message, Exception exception = null, string creator = null);
        ILogMessage Debug(string message, Exception exception = null, string creator = null);
        ILogMessage Info(string message, Exception exception = null, string creator = null);
        ILogMessage Warning(string message, Exception exception = null, string creator = null);
    }

    public interface ILogMessage : ILogMessageCreatorBase, IJsonSerializable, IDisposable
    {
        bool PreferShortReporting { get; set; }
        bool ReportLocally { get; set; }
        DateTime TimestampBegin { get; }
        DateTime TimestampEnd { get; }
        TimeSpan CputimeBegin { get; }
        TimeSpan CputimeEnd { get; }
        LogMessageLevel Level { get; }
        LogMessageTarget Target { get; set; }
        string Message { get; }
        string Creator { get; }
        Exception Exception { get; }
        ILogMessage Parent { get; }
        List<ILogMessage> Children { get; }
        void AddChild(ILogMessage logMessage);
        void AddChildren(IEnumerable<ILogMessage> logMessages);
        void AddToMessage(string msg);
        void AddToMessage(string msg, LogMessageLevel level);
        int Depth();
        double Duration();
        double Duration(string creator, bool searchForMessageInsteadCreator);
        double DurationComplete(string creator, bool searchForMessage);
        double DurationCPU();
        double DurationCPU(string creator, bool searchForMessageInsteadCreator);
        bool IsDifferentFrom(ILogMessage lm, int nChar = 0);
        LogMessageLevel MaxLevel();
        ILogMessage Root();
        void SetTimestampEnd();
        string ToString(string prefix);
        string ToStringShort(string prefix = "");
        int Report();
        bool ShouldBeReported(LogMessageLevel minLevel);
    }

    public interface ILogMessageCreator
    {
        ILogMessage Create(string creator, ILogMessage parent = null, string message = null, LogMessageLevel level = LogMessageLevel.Info);
    }

    public interface ILogMessageReporter
    {
        bool Report(ILogMessage logMessage);
    }

    public interface ILogMessageReporterContainer
    {
        IEnumerable<ILogMessageReporter> Reporters { get; }
    }

    public interface ILoggable
    {
        ILogMessageCreator LogMessageCreator { get; set; }
    }
}
