namespace TalviRix {
    /// <summary>
    /// Maps a runtime message code to its text, severity and origin, so callers keep only the code.
    /// </summary>
    public interface ISdRuntimeMessageProvider {
        /// <summary>
        /// Provides a message to a SdRuntimeMessageCode.
        /// </summary>
        /// <param name="code">Code for which to request a message.</param>
        /// <param name="componentName">Represented by the message.</param>
        /// <param name="firstValue">Value to overwrite a template value, if any.</param>
        /// <param name="secondValue">Value to overwrite a template value, if any.</param>
        /// <returns>Message from the SdRuntimeMessageCode.</returns>
        string GetRuntimeMessage (SdGhRuntimeMessageCodes code, string componentName, string firstValue = "", string secondValue = "");

        /// <summary>
        /// Converts an error and warning to a string (e.g. for logging or UI purposes).
        /// </summary>
        string CodeToString (SdGhRuntimeMessageCodes code);

        /// <summary>
        /// Determines the severity of an error and warning.
        /// </summary>
        SdRuntimeMessageSeverity DetermineSeverity (SdGhRuntimeMessageCodes code);

        /// <summary>
        /// Determines the origin of an error and warning.
        /// </summary>
        SdRuntimeMessageOrigin DetermineOrigin (SdGhRuntimeMessageCodes code);
    }
}
