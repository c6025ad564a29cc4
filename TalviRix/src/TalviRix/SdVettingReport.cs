using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRix
{
	/// <summary>
	/// Sorts runtime messages into error and warning sets by severity and origin, and drops
	/// repeated texts.
	/// </summary>
	public class SdVettingReport : ISdVettingReport
	{
		#region ISdVettingReport implementation

		public IEnumerable<ISdRuntimeMessage> IdeFatalErrors { get; private set; }

		public IEnumerable<ISdRuntimeMessage> GhFatalErrors { get; private set; }

		public IEnumerable<ISdRuntimeMessage> IdeWarnings { get; private set; }

		public IEnumerable<ISdRuntimeMessage> GhWarnings { get; private set; }

		public IEnumerable<ISdRuntimeMessage> AllRuntimeMessages { get; private set; }

		/// <summary>
		/// The status is derived on each read from the four sets. Any fatal error gives Fatal,
		/// otherwise any warning gives Acceptable, otherwise AllClear.
		/// </summary>
		public SdVettingStatus Status
		{
			get
			{
				// a report has one of three statuses - all clear, acceptable, or fatal
				
				// all fatal messages, if such exist, will be put in the set of ide and gh fatals, for processing
				if (IdeFatalErrors.Count() > 0)
					return SdVettingStatus.Fatal;

				if (GhFatalErrors.Count() > 0)
					return SdVettingStatus.Fatal;

				// warnings are put in their special set for processing
				if (IdeWarnings.Count() > 0)
					return SdVettingStatus.Acceptable;

				if (GhWarnings.Count() > 0)
					return SdVettingStatus.Acceptable;

				// thus, if we have no messages, we can deem the definition ok
				return SdVettingStatus.AllClear;
			}
		}

		#endregion

		/// <summary>
		/// The sets are created as Lists and exposed as IEnumerable, so the casts below hold only
		/// because of this assignment.
		/// </summary>
		public SdVettingReport(IEnumerable<ISdRuntimeMessage> errorsAndWarnings)
		{
			IdeFatalErrors = new List<ISdRuntimeMessage>();
			GhFatalErrors = new List<ISdRuntimeMessage>();
			IdeWarnings = new List<ISdRuntimeMessage>();
			GhWarnings = new List<ISdRuntimeMessage>();
			AllRuntimeMessages = new List<ISdRuntimeMessage>();

			List<string> processedMessages = new List<string>();

			foreach (var message in errorsAndWarnings)
			{
				// Duplicates are found by message text alone, so two codes that render the same
				// text keep only the first one seen.
				if (processedMessages.Contains(message.Message))
					continue;

				// bucket the error/warning properly, looking at their severity and origin
				((List<ISdRuntimeMessage>)AllRuntimeMessages).Add(message);
				processedMessages.Add(message.Message);

				if (message.Severity == SdRuntimeMessageSeverity.Error)
				{
					if (message.Origin == SdRuntimeMessageOrigin.IDE)
					{
						((List<ISdRuntimeMessage>)IdeFatalErrors).Add(message);
					}
					else if (message.Origin == SdRuntimeMessageOrigin.GH)
					{
						((List<ISdRuntimeMessage>)GhFatalErrors).Add(message);
					}
				}
				else if (message.Severity == SdRuntimeMessageSeverity.Warning)
				{
					if (message.Origin == SdRuntimeMessageOrigin.IDE)
					{
						((List<ISdRuntimeMessage>)IdeWarnings).Add(message);
					}
					else if (message.Origin == SdRuntimeMessageOrigin.GH)
					{
						((List<ISdRuntimeMessage>)GhWarnings).Add(message);
					}
				}
			}
		}
	}
}
