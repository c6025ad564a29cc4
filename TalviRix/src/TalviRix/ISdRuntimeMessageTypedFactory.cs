namespace TalviRix {
    /// <summary>
    /// Builds ISdRuntimeMessage instances from a code, filling the template values in the same way
    /// as ISdRuntimeMessageProvider.GetRuntimeMessage.
    /// </summary>
    public interface ISdRuntimeMessageTypedFactory {

        /// <summary>
        /// Creates a runtime message for the given code.
        /// </summary>
        /// <param name="code">Code of the message.</param>
        /// <param name="componentName">Represented by the message.</param>
        /// <param name="valOne">Value to overwrite a template value, if any.</param>
        /// <param name="valTwo">Value to overwrite a template value, if any.</param>
        ISdRuntimeMessage CreateSdRuntimeMessage(SdGhRuntimeMessageCodes code, string componentName = "", string valOne = "", string valTwo = "");
    }
}
