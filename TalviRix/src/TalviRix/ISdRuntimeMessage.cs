namespace TalviRix {

/// <summary>
/// Describes a severity, message, and origin for a run time message (i.e. a warning or an error).
/// </summary>
public interface ISdRuntimeMessage {
    /// <summary>
    /// Coded representation of the runtime message.
    /// </summary>
    SdGhRuntimeMessageCodes RuntimeMessageCode { get; }

    /// <summary>
    /// Message corresponding to the runtime message code.
    /// </summary>
    string Message { get; }

    /// <summary>
    /// Severity corresponding to the message in question.
    /// </summary>
    SdRuntimeMessageSeverity Severity { get; }

    /// <summary>
    /// Origin corresponding to the message in question.
    /// </summary>
    SdRuntimeMessageOrigin Origin { get; }
}

}
