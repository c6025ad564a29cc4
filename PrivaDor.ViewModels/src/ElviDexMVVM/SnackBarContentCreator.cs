namespace ElviDexMVVM
{
    public enum SnackBarContentKind
    {
        Success,
        Warning,
        Error
    }

    /// <summary>
    /// The content of one snackbar message; the snackbar shows it as its <see cref="ToString"/>, the message.
    /// </summary>
    public class SnackBarContent
    {
        public SnackBarContent(SnackBarContentKind kind, string message)
        {
            Kind = kind;
            Message = message;
        }

        public SnackBarContentKind Kind { get; }

        public string Message { get; }

        public override string ToString()
        {
            return Message;
        }
    }

    /// <summary>
    /// Creates the contents the snackbar message queues show.
    /// </summary>
    public static class SnackBarContentCreator
    {
        public static object CreateSuccessMessage(string msg)
        {
            return new SnackBarContent(SnackBarContentKind.Success, msg);
        }

        public static object CreateWarningMessage(string msg)
        {
            return new SnackBarContent(SnackBarContentKind.Warning, msg);
        }

        public static object CreateErrorMessage(string msg)
        {
            return new SnackBarContent(SnackBarContentKind.Error, msg);
        }
    }
}
