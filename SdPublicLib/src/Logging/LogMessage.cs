/*
 * Keeps a tree of timed log messages: each message records wall-clock and CPU start times when it
 * is built, and joins its parent's child list at the same time. A message is closed by
 * SetTimestampEnd, and Dispose calls it before handing the message to its reporters. Until a
 * message is closed, its end values are read live. Each message's text can be extended, and its
 * level raised, after creation. Queries walk the tree through Parent and Children: depth, root,
 * highest level, timing by creator or message, and comparison. Text and JSON output recurse
 * through the children, indenting each level with a tab.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.Extensions;
using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElviDex.Public.Logging
{
	/// <summary>
	/// Interface <c>ILogMessage</c> is an abstract representation of a logging message within the 
	/// ElviDex logging infrastructure (<c>ILoggerWell</c>).
	///
	/// Messages follow a hierarchical pattern in the logging infrastructure i.e. each message has 
	/// a defined parent (except the root message) and optionally multiple child messages. 
	///
	/// A message knows how long it exists based on timestamps of birth and messages have starting and 
	/// ending timestamps which can be used to calculate CPU and memory resource usage.
	/// (<c>IProcessInfo</c> is an abstract singleton representation to read performant
	///  system resource usage data from the operating system).
	///
	/// All messages are also classified in a severity level from DEBUG to ERROR <c>LogMessageLevel</c>,
	/// which allow reporters to write them to a file (e.g.)or log message consuming system (e.g. ELK).
	///
	/// Method <c>ILogMessage::AddToMessage</c> supports merging of multiple internal program messages 
	/// into one external log messages
	///</summary>
	///
	/// <seealso cref="ILogMessage"/>
	///
	internal class LogMessage : ILogMessage, ILogMessageCreatorBase, IJsonSerializable, IDisposable {

		/// <summary>
		/// One of these is added to the prefix for each level of nesting in ToString, so a
		/// grandchild's lines start with two tabs.
		/// </summary>
		private const char tabchar = '\t';

		/// <summary>
		/// ProcessInfo must be set, because the CPU start time is read from it here. A non-null
		/// parent gets this message added to its Children before the timestamps are taken.
		/// </summary>
		public LogMessage(IProcessInfo processInfo, LogMessageLevel level, string message, string creator,
						  ILogMessage parent = null, Exception exception = null, IEnumerable<ILogMessageReporter> reporters = null) {
			Level = level;
			Target = LogMessageTarget.Both;
			PreferShortReporting = false;
			ReportLocally = false;

			Message = message ?? "";
			Creator = (creator ?? "");
			Reporters = reporters;

			Parent = parent;
			Exception = exception;

			ProcessInfo = processInfo;
			Children = new List<ILogMessage>();
			if (parent != null) parent.AddChild(this);
			TimestampBegin = DateTime.UtcNow;
			CputimeBegin = ProcessInfo.TotalProcessorTime;
		}

		#region Properties

		public bool PreferShortReporting { get; set; }

		public bool ReportLocally { get; set; }

		public IProcessInfo ProcessInfo { private get; set; }
		private IEnumerable<ILogMessageReporter> Reporters { get; set; }

		public DateTime TimestampBegin { get; private set; }

		private DateTime _timestampEnd { get; set; }

		/// <summary>
		/// Until SetTimestampEnd stores a value that IsInitialized accepts, this returns the
		/// current UTC time, so Duration of an open message keeps growing.
		/// </summary>
		public DateTime TimestampEnd {
			get {
				if (_timestampEnd.IsInitialized()) return _timestampEnd;
				return DateTime.UtcNow;
			}
			private set => _timestampEnd = value;
		}

		public TimeSpan CputimeBegin { get; private set; }

		private TimeSpan _cputimeEnd { get; set; }

		/// <summary>
		/// TimeSpan.Zero marks an unset end, and the live process CPU time is returned instead.
		/// </summary>
		public TimeSpan CputimeEnd {
			get {
				if (_cputimeEnd != TimeSpan.Zero) return _cputimeEnd;
				return ProcessInfo.TotalProcessorTime;
			}
			private set => _cputimeEnd = value;
		}

		public LogMessageLevel Level { get; private set; }
		public LogMessageTarget Target { get; set; }
		public string Message { get; private set; }
		public string Creator { get; private set; }
		public Exception Exception { get; private set; }

		public ILogMessage Parent { get; private set; }
		public List<ILogMessage> Children { get; private set; }

		#endregion

		#region Implementations

		public void AddChild(ILogMessage logMessage) => Children.Add(logMessage);

		public void AddChildren(IEnumerable<ILogMessage> logMessages) => Children.AddRange(logMessages);

		/// <summary>
		/// Joins text with exactly one newline. For example, "a" plus "b" gives "a" NewLine "b",
		/// while "a" NewLine plus "b" is simply concatenated. An empty message takes msg unchanged.
		/// </summary>
		public void AddToMessage(string msg) {

			if (this.Message.Length == 0) {
				this.Message += msg;
				return;
			}

			if (this.Message.EndsWith(Environment.NewLine) || msg.StartsWith(Environment.NewLine)) {
				this.Message += msg;
				return;
			}

			StringBuilder sb = new StringBuilder(this.Message);
			this.Message = sb.Append(Environment.NewLine).Append(msg).ToString();
		}

		/// <summary>
		/// The level can only rise: a lower level leaves Level as it was.
		/// </summary>
		public void AddToMessage(string msg, LogMessageLevel level) {
			this.AddToMessage(msg);
			if (level > this.Level) this.Level = level;
		}

		/// <summary>
		/// Counts the steps up to the root, so the root has depth 0 and its direct children have
		/// depth 1.
		/// </summary>
		public int Depth() {
			ILogMessage act = this;
			int depth = 0;
			while (act.Parent != null) {
				depth += 1;
				act = act.Parent;
			}
			return depth;
		}

		public double Duration() => (TimestampEnd - TimestampBegin).TotalMilliseconds;

		/// <summary>
		/// Searches depth-first and returns the wall time in milliseconds of the first message
		/// whose Creator (or Message, when the flag is set) equals the argument. It returns -1 if
		/// there is no match.
		/// </summary>
		public double Duration(string creator, bool searchForMessageInsteadCreator) {

			if (searchForMessageInsteadCreator) {
				if (this.Message == creator) return Duration();
			}
			else {
				if (this.Creator == creator) return Duration();
			}

			if (Children.Count > 0) {
				foreach (ILogMessage child in Children) {
					double duration = child.Duration(creator, searchForMessageInsteadCreator);
					if (duration >= 0) return duration;
				}
			}

			return -1;
		}

		/// <summary>
		/// Unlike Duration, this sums every match across sibling branches, but it does not descend
		/// below a matching node. No match gives 0.
		/// </summary>
		public double DurationComplete(string creator, bool searchForMessage) {

			if (searchForMessage) {
				if (this.Message == creator) return Duration();
			}
			else {
				if (this.Creator == creator) return Duration();
			}

			if (Children.Count > 0) {
				double duration = 0;
				foreach (ILogMessage child in Children)
					duration += child.DurationComplete(creator, searchForMessage);
				return duration;
			}

			return 0;
		}

		public double DurationCPU() => (CputimeEnd - CputimeBegin).TotalMilliseconds;

		/// <summary>
		/// Same first-match search as Duration, returning CPU milliseconds, or -1 if nothing
		/// matches.
		/// </summary>
		public double DurationCPU(string creator, bool searchForMessageInsteadCreator) {

			if (searchForMessageInsteadCreator) {
				if (this.Message == creator) return DurationCPU();
			} else {
				if (this.Creator == creator) return DurationCPU();
			}

			if (Children.Count > 0) {
				foreach (ILogMessage child in Children) {
					double duration = child.DurationCPU(creator, searchForMessageInsteadCreator);
					if (duration >= 0) return duration;
				}
			}

			return -1;
		}

		/// <summary>
		/// nChar selects how text is compared: a negative value compares the full messages, a
		/// positive value compares only the first nChar characters ordinally, and 0 ignores the
		/// text. Children are then compared pairwise and in order, with the same rule.
		/// </summary>
		public bool IsDifferentFrom(ILogMessage lm, int nChar = 0) {

			if (Children.Count != lm.Children.Count) return true;
			if (Level != lm.Level) return true;
			if (nChar < 0 && Message != lm.Message) return true;
			if (nChar > 0 && string.Compare(Message, 0, lm.Message, 0, nChar, StringComparison.Ordinal) != 0) return true;

			var a1 = Children.GetEnumerator();
			var a2 = lm.Children.GetEnumerator();
			while (a1.MoveNext() && a2.MoveNext()) {
				ILogMessage lm1 = a1.Current;
				ILogMessage lm2 = a2.Current;
				if (lm1.IsDifferentFrom(lm2, nChar)) return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the highest level found in this subtree, and stops early once Error is reached.
		/// </summary>
		public LogMessageLevel MaxLevel() {

			if (Level == LogMessageLevel.Error) return Level;

			LogMessageLevel max = Level;

			foreach (ILogMessage child in Children) {
				LogMessageLevel cmax = child.MaxLevel();

				if (cmax > max) max = cmax;

				if (max == LogMessageLevel.Error) return max;
			}

			return max;
		}
				
		public ILogMessage Root() {
			ILogMessage act = this;
			while (act.Parent != null)
				act = act.Parent;
			return act;
		}

		/// <summary>
		/// Only the first call records end times, so later calls, or a Dispose after an explicit
		/// close, keep the original end.
		/// </summary>
		public void SetTimestampEnd() {
			if (!_timestampEnd.IsInitialized()) {
				TimestampEnd = DateTime.UtcNow;
				CputimeEnd = ProcessInfo.TotalProcessorTime;
			}
		}

		/// <summary>
		/// A null Exception is left out of the JSON by NullValueHandling.Ignore. Children are
		/// serialized recursively, and open messages report live durations.
		/// </summary>
		public JObject ToJObject() {
			return JObject.FromObject(
				new {
					TimestampBegin = TimestampBegin.ToStringISO8601(),
					Duration = Duration(),
					DurationCPU = DurationCPU(),
					Level = Level.ToString(),
					Message = Message,
					Creator = Creator,
					Exception = Exception?.ToString(),
					Children = Children.Select(m => { return m.ToJObject(); })
				},
			new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore });
		}

		public override string ToString() => ToString("");

		/// <summary>
		/// Produces a header line with the start time, level and creator, then the message and
		/// exception lines, then every child indented one more tab. It finishes with an end line.
		/// </summary>
		public string ToString(string prefix) {
			StringBuilder sb = new StringBuilder();
			ToStringAllButLastLine(ref prefix, ref sb);
			ToStringLastLine(ref prefix, ref sb);
			return sb.ToString();
		}

		/// <summary>
		/// Same layout as ToString, but children are omitted and the start time uses the round-trip
		/// "o" format.
		/// </summary>
		public string ToStringShort(string prefix = "") {
			StringBuilder sb = new StringBuilder();

			sb.Append(prefix)
				.Append(this.TimestampBegin.ToString("o"))
				.Append(" ")
				.Append(Enum.GetName(typeof(LogMessageLevel), this.Level));

			if (this.Creator.Length > 0)
				sb.Append(" ")
					.Append(this.Creator);

			sb.Append(System.Environment.NewLine);

			if (this.Message.Length > 0) {
				sb.Append(prefix)
					.Append(this.Message)
					.Append(System.Environment.NewLine);
			}

			if (Exception != null)
				sb.Append(prefix)
					.Append(Exception.ToString())
					.Append(System.Environment.NewLine);

			ToStringLastLine(ref prefix, ref sb);
			return sb.ToString();
		}

		#endregion

		#region Private Functions

		private void ToStringAllButLastLine(ref string prefix, ref StringBuilder msg) {

			msg.Append(prefix)
			   .Append(this.TimestampBegin.ToStringISO8601())
			   .Append(" ")
			   .Append(Enum.GetName(typeof(LogMessageLevel), this.Level));

			if (this.Creator.Length > 0) msg.Append(" ").Append(this.Creator);

			msg.Append(System.Environment.NewLine);

			if (this.Message.Length > 0) {
				msg.Append(prefix)
					.Append(this.Message)
					.Append(Environment.NewLine);
			}

			if (Exception != null) {
				msg.Append(prefix)
				.Append(Exception.ToString())
				.Append(Environment.NewLine);
			}

			foreach (ILogMessage child in this.Children) {
				// Each child returns its complete block, including its own end line, so the nested
				// blocks are correctly bracketed.
				string line = ((LogMessage)child).ToString(prefix + tabchar);
				msg.Append(line);
			}
		}

		private void ToStringLastLine(ref string prefix, ref StringBuilder msg) {
			msg.Append(prefix)
				.Append(this.TimestampEnd.ToStringISO8601())
				.Append(" ")
				.Append(Enum.GetName(typeof(LogMessageLevel), this.Level));

			if (this.Creator.Length > 0) msg.Append(" ").Append(this.Creator);

			// Wall time and CPU time are appended as milliseconds rounded to whole numbers.
			msg.Append(" ").Append(Math.Round(Duration()));
			msg.Append(" ").Append(Math.Round(DurationCPU())).Append(Environment.NewLine);
		}

		#endregion

		#region Convenient methods to create sub-messages

		/// <summary>
		/// Sub-messages inherit ProcessInfo but are given no reporters, so their own Report returns
		/// 0.
		/// </summary>
		public ILogMessage Error(string message, Exception exception = null, string creator = null)
			=> new LogMessage(ProcessInfo, LogMessageLevel.Error, message, creator, this, exception);

		public ILogMessage Debug(string message, Exception exception = null, string creator = null)
			=> new LogMessage(ProcessInfo, LogMessageLevel.Debug, message, creator, this, exception);

		public ILogMessage Info(string message, Exception exception = null, string creator = null)
			=> new LogMessage(ProcessInfo, LogMessageLevel.Info, message, creator, this, exception);

		public ILogMessage Warning(string message, Exception exception = null, string creator = null)
			=> new LogMessage(ProcessInfo, LogMessageLevel.Warning, message, creator, this, exception);

		#endregion


		/// <summary>
		/// Returns how many reporters returned true from Report.
		/// </summary>
		public int Report() {
			int reports = 0;
			if (Reporters == null || Reporters.Count() == 0) return reports;
			foreach (ILogMessageReporter reporter in Reporters) if (reporter.Report(this)) reports++;
			return reports;
		}

		/// <summary>
		/// Disposing closes the timing before reporting, so reporters see final durations.
		/// </summary>
		public void Dispose() {
			SetTimestampEnd();
			Report();
		}

		/// <summary>
		/// Compares the highest level in the whole subtree, so an Error child makes an Info parent
		/// reportable.
		/// </summary>
		public bool ShouldBeReported(LogMessageLevel minLevel) {
			int minInt = (int)minLevel;
            return ((int)MaxLevel()) >= minInt;
		}
	}
}
