namespace TalviRix {

/// <summary>
/// Origin of run time message, warning or error.
/// </summary>
public enum SdRuntimeMessageOrigin {
    /// <summary>
    /// GH is 0 and IDE is 1, in line with the GH and IDE blocks of SdGhRuntimeMessageCodes.
    /// </summary>
    GH, IDE
}

}
