namespace TalviRix {

/// <summary>
/// Level of severity of run time message.
/// <para>Warning = Informs user of something they should be aware of.</para>
/// <para>Error = Informs user of what is preventing a task from completion.</para>
/// </summary>
public enum SdRuntimeMessageSeverity {
    /// <summary>
    /// Error is 0, so a default severity counts as Error.
    /// </summary>
    Error, Warning
}

}
