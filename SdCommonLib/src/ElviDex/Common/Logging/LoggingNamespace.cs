namespace ElviDex.Common.Logging
{
    /// <summary>The namespace is imported by files that use nothing from it yet.</summary>
    public static class LoggingNamespace
    {
    }
}
