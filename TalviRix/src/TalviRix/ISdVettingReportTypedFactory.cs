using System.Collections.Generic;

namespace TalviRix {
    /// <summary>
    /// Builds a report from a flat list of messages, sorting them by severity and origin into the
    /// report's lists.
    /// </summary>
    public interface ISdVettingReportTypedFactory {

        /// <summary>
        /// Creates a SdVettingReport based on the provided errors and warnings.
        /// </summary>
        /// <param name="errorsAndWarnings">Errors and warnings to include in report.</param>
        ISdVettingReport CreateVettingReport(IEnumerable<ISdRuntimeMessage> errorsAndWarnings);
    }
}
