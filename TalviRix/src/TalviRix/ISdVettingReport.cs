using System.Collections.Generic;

namespace TalviRix {
public interface ISdVettingReport {
    /// <summary>
    /// Errors are split by origin (IDE or GH) and warnings likewise; together the four lists make
    /// up AllRuntimeMessages.
    /// </summary>
    IEnumerable<ISdRuntimeMessage> IdeFatalErrors { get; }

    IEnumerable<ISdRuntimeMessage> GhFatalErrors { get; }

    IEnumerable<ISdRuntimeMessage> IdeWarnings { get; }

    IEnumerable<ISdRuntimeMessage> GhWarnings { get; }

    /// <summary>
    /// Union of all IdeWarning, GhWarning, IdeError, and GhError.
    /// </summary>
    IEnumerable<ISdRuntimeMessage> AllRuntimeMessages { get; }

    /// <summary>
    /// Status of report (AllClear, Acceptable, or Fatal).
    /// </summary>
    SdVettingStatus Status { get; }
}

}
