namespace TalviRix {

/// <summary>
/// Display modes for a SdParam.
/// </summary>
public enum SdParamDisplayMode {
    /// <summary>
    /// Hide SdParam from Editor Canvas.
    /// </summary>
    Editor,

    /// <summary>
    /// Hide SdParam from Client UI.
    /// </summary>
    Client,

    /// <summary>
    /// Disable SdParam.
    /// </summary>
    Disabled,

    /// <summary>
    /// Show SdParam everywhere.
    /// </summary>
    Always
}
}
